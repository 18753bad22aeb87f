/*
 * Defines the callback that hands an image-processing result back to display code, and the result
 * struct that carries pointers to lens info, camera file data and the output and input images,
 * plus the input rectangle, pixel format, file info and adjustment parameters.
 */
using System;
using System.Runtime.InteropServices;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using SkiaSharp;

namespace Dortanex.PhotoPro.Main.MainProcess
{
/// <summary>
/// 画像処理結果による表示や情報更新を渡すディレゲート
/// </summary>
public delegate void funcImageEditEndPtr(IntPtr cpInputImage,
                                         IntPtr cpLensInfo,
                                         SKBitmap bmOutputImage,
                                         stRECT rcInputImagePixel,
                                         IntPtr cpCamFile,
                                         int returnStatus,
                                         FuncImagePram param);

/// <summary>
/// 画像処理結果の構造体
/// DLLの構造体と同様にPACKINGを4 とする
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4)]
public struct StructComposeFrame
{
    /// <summary>
    /// Pack = 4 aligns each field to at most 4 bytes, so in a 64-bit process these IntPtr fields
    /// can sit on 4-byte rather than 8-byte boundaries.
    /// </summary>
    public IntPtr cpLensInfo;		        // レンズ情報配列
    public IntPtr cpCamFile;			        // カメラファイル情報配列
    public IntPtr cpOutputImage;		        // 出力画像（最終表示用イメージ）
    public IntPtr cpInputImage;			    // 入力画像
    public stRECT rcInputImagePixel;         // 入力画像全体に対する出力領域の相対領域
    public uint uiImageDataType;		        // 出力画像データのピクセルフォーマット
    /*
        0: RGB565形式
        1: ARGB8888形式
    */
    public ImageFileInfo imageFileInfo;		// 画像ファイル作成ファイルの情報
    public ClassAdjustmentParameters clsAdjustmentParameters;	// 画像効果パラメータクラス
}
}
