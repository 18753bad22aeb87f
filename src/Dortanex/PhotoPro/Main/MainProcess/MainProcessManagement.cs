/*
 * Moves raw image bytes between native memory and dump files in fixed-size chunks, reads
 * orientation tags into the adjustment parameters, and decides how a preview should be developed.
 * The dump helpers copy through one managed buffer of INPUT_BITMAP_ARRAY_SIZE bytes, and
 * dumpOutputTempImage grows a BMP file block by block by patching its header. decision is the
 * entry point of the development choice: it picks the full/draft path (decision_A) or the zoom
 * path (decision_B), and the m_pre_* and m_save_pre_* fields remember the last choice between
 * calls. init_decision or a retry event clears that memory. decisionLoupe keeps its own m_L_pre_*
 * window for the loupe, and preliminaryStop signals preliminary development to end through shared
 * flags and waits for it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Threading;
using System.Runtime.InteropServices;
using System.Runtime;
using System.IO;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using Dortanex.PhotoPro.Manager.ParameterManager;

using SkiaSharp;
using System.Numerics;


namespace Dortanex.PhotoPro.Main.MainProcess
{
    public partial class MainProcess
    {

        /// <summary>
        /// Static, so one value is shared by every MainProcess instance.
        /// </summary>
        public static bool AppClosing { get; set; }

        // X3F形式のデータフォーマット範囲
        private const uint X3F_DATAFORMAT_MIN = 35;
        /// <summary>
        /// Both bounds are inclusive: decision and decisionLoupe test DataFormat with &gt;= MIN and
        /// &lt;= MAX, so every value from 35 through 42 counts as in range.
        /// </summary>
        private const uint X3F_DATAFORMAT_MAX = 42;

        /// <summary>
        /// 事前現像
        /// </summary>
        int dumpPreliminaryInputImage(string outPath, int iImageSize, IntPtr cpInputImage)
        {
            // Status code: 0 on success, -1 when a DortanexPhotoProException is caught, and -17
            // for any other exception; no exception leaves this method.
            int iReturn = 0;

            byte[] inputData = null;

            try
            {
                // 使用済みのＧＣのオブジェクトをファイナライザ処理を行いメモリを確実に解放するメソッドの呼び出し
                DortanexPhotoProUtility.garbageCollect();

                using (FileStream inputFileStream = new FileStream(outPath, FileMode.OpenOrCreate, FileAccess.Write))
                {
                    inputData = new byte[INPUT_BITMAP_ARRAY_SIZE];
                    int size = iImageSize;
                    int iPos = 0;

                    // Each pass copies at most one full chunk, from offset iPos *
                    // INPUT_BITMAP_ARRAY_SIZE. Once no more than a chunk is left, the second
                    // branch copies the tail in the same pass. With chunk size C and iImageSize =
                    // 2.5C, pass 0 copies [0, C). Pass 1 copies [C, 2C) and then the tail [2C,
                    // 2.5C), and size reaches 0.
                    while (size > 0)
                    {
                        if (size > INPUT_BITMAP_ARRAY_SIZE)
                        {
                            Marshal.Copy(cpInputImage + iPos * INPUT_BITMAP_ARRAY_SIZE, inputData, 0, INPUT_BITMAP_ARRAY_SIZE);
                            inputFileStream.Write(inputData, 0, INPUT_BITMAP_ARRAY_SIZE);
                            size = size - INPUT_BITMAP_ARRAY_SIZE;
                        }

                        if (size <= INPUT_BITMAP_ARRAY_SIZE)
                        {
                            // iImageSize - size is the byte offset of the unwritten tail. It stays
                            // correct even when this branch runs in the same pass as the
                            // full-chunk branch, where iPos would point one chunk too early.
                            Marshal.Copy(cpInputImage + (iImageSize - size), inputData, 0, size);
                            inputFileStream.Write(inputData, 0, size);
                            size = size - size;
                        }

                        iPos++;
                    }
                }
            }
            catch (DortanexPhotoProException qE)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + qE.Message, false);
                iReturn = -1;
            }
            catch (Exception e)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + e.Message, false);
                iReturn = -17;
            }
            finally
            {
                inputData = null;
                // Only the local copy of the pointer is cleared; the caller's pointer and the
                // native memory behind it are left as they were.
                cpInputImage = IntPtr.Zero;
                DortanexPhotoProUtility.garbageCollect();
            }

            return iReturn;
        }

        /// <summary>
        /// TIFFの回転情報を調整パラメータにセットする。
        /// </summary>
        /// <param name="imageFileInfo">画像ファイル情報</param>
        /// <param name="clsAdjustmentParameters">調整パラメータ</param>
        int updateRotateInfotoAdjustParam(ImageFileInfo imageFileInfo, ref ClassAdjustmentParameters clsAdjustmentParameters)
        {
            // Receives the JPEGRAW rotation angle, which getTagValue writes as a uint, while the
            // orientation tag below is read into a ushort.
            uint uiTiffOrientationTag = 0;
            // E_DEPTH_REFLECTION_TIFFTAG_ORIENTATION値を取得するまで、ファイルタイプによりGetTagValueの出力パラメータの属性が異なるためその対応
            ushort ushTiffOrientationTag = 0;

            ushTiffOrientationTag = 0;
            // If this read leaves ushTiffOrientationTag at 0, TIFFRAW, TIFFOUT and Apple files
            // fall to the -1 return. JPEGRAW and JPEGRAWP do not depend on this value.
            imageFileInfo.getTagValue(EmTagID.E_DEPTH_REFLECTION_TIFFTAG_ORIENTATION, ref ushTiffOrientationTag);

            // JPRAWは現像側からは擬似CFDで見えるか
            if ((EmFileType.E_JPEGRAW == imageFileInfo.FileType || EmFileType.E_JPEGRAWP == imageFileInfo.FileType || ((EmFileType.E_TIFFRAW == imageFileInfo.FileType || EmFileType.E_TIFFOUT == imageFileInfo.FileType || EmFileType.E_Apple == imageFileInfo.FileType) && 0 != ushTiffOrientationTag)))
            {
                if ((EmFileType.E_JPEGRAW == imageFileInfo.FileType || EmFileType.E_JPEGRAWP == imageFileInfo.FileType))
                {
                    if (EmReturn.SUCCESS != imageFileInfo.getTagValue(EmTagID.E_EXIF_PRIMARYIMAGEROTATIONANGLE, ref uiTiffOrientationTag))
                    {
                        // JPEGRAW時、回転タグが無い場合はファイルがが壊れる
                        return -1;
                    }

                    // The angle is in degrees. Any value other than 0, 90, 180 or 270 (for example
                    // 45) falls to the default and means no rotation, and the method still returns
                    // 0.
                    switch (uiTiffOrientationTag)
                    {
                        case 0:
                            clsAdjustmentParameters.eRotate = ERotate.E_ROTATE_NONE;
                            break;

                        case 90:
                            clsAdjustmentParameters.eRotate = ERotate.E_ROTATE_CW90;
                            break;

                        case 180:
                            clsAdjustmentParameters.eRotate = ERotate.E_ROTATE_CW180;
                            break;

                        case 270:
                            clsAdjustmentParameters.eRotate = ERotate.E_ROTATE_CW270;
                            break;

                        default:
                            clsAdjustmentParameters.eRotate = ERotate.E_ROTATE_NONE;
                            break;
                    }
                    // After eRotate is written, bit 0x4 of ulFieldPresents0 is set; the TIFF
                    // branch below sets the same bit.
                    clsAdjustmentParameters.ulFieldPresents0 |= 0x4;
                }
                else
                {
                    // Values follow the TIFF/Exif Orientation tag: 1 is normal, 3 is 180 degrees,
                    // and 6 and 8 are the two quarter turns. 2 and 4 mirror left-right or up-down,
                    // and 7 and 5 combine those mirrors with a 90-degree turn. Any value outside
                    // 1..8 maps to E_ROTATE_NONE.
                    switch (ushTiffOrientationTag)
                    {
                        case 1:
                            clsAdjustmentParameters.eRotate = ERotate.E_ROTATE_NONE;
                            break;

                        case 6:
                            clsAdjustmentParameters.eRotate = ERotate.E_ROTATE_CW90;
                            break;

                        case 3:
                            clsAdjustmentParameters.eRotate = ERotate.E_ROTATE_CW180;
                            break;

                        case 8:
                            clsAdjustmentParameters.eRotate = ERotate.E_ROTATE_CW270;
                            break;

                        case 2:
                            clsAdjustmentParameters.eRotate = ERotate.E_ROTATE_TURN_LR;
                            break;

                        case 7:
                            clsAdjustmentParameters.eRotate = ERotate.E_ROTATE_TURN_LR_CW90;
                            break;

                        case 4:
                            clsAdjustmentParameters.eRotate = ERotate.E_ROTATE_TURN_UD;
                            break;

                        case 5:
                            clsAdjustmentParameters.eRotate = ERotate.E_ROTATE_TURN_UD_CW90;
                            break;

                        default:
                            clsAdjustmentParameters.eRotate = ERotate.E_ROTATE_NONE;
                            break;
                    }
                    clsAdjustmentParameters.ulFieldPresents0 |= 0x4;
                }
                return 0;
            }
            return -1;
        }

        /// <summary>
        /// 入力画像をファイルへ書き出す
        /// </summary>
        void dumpInputImage(string outPath, int iImageSize, int iTargetWindowID)
        {
            byte[] inputData = null;

            try
            {
                // 使用済みのＧＣのオブジェクトをファイナライザ処理を行いメモリを確実に解放するメソッドの呼び出し
                DortanexPhotoProUtility.garbageCollect();

                // The source is the cpInputImage of review window entry iTargetWindowID - 1, so
                // window IDs are 1-based here, as they are in the finally block.
                using (FileStream inputFileStream = new FileStream(outPath, FileMode.OpenOrCreate, FileAccess.Write))
                {
                    inputData = new byte[INPUT_BITMAP_ARRAY_SIZE];
                    int size = iImageSize;
                    int iPos = 0;

                    // Chunking works as in dumpPreliminaryInputImage: full chunks start at iPos *
                    // INPUT_BITMAP_ARRAY_SIZE, and the tail starts at iImageSize - size.
                    while (size > 0)
                    {
                        if (size > INPUT_BITMAP_ARRAY_SIZE)
                        {
                            Marshal.Copy(m_reviewWindowInfoManagement.reviewWindowInfoItemArray[iTargetWindowID - 1].cpInputImage + iPos * INPUT_BITMAP_ARRAY_SIZE, inputData, 0, INPUT_BITMAP_ARRAY_SIZE);
                            inputFileStream.Write(inputData, 0, INPUT_BITMAP_ARRAY_SIZE);
                            size = size - INPUT_BITMAP_ARRAY_SIZE;
                        }

                        if (size <= INPUT_BITMAP_ARRAY_SIZE)
                        {
                            Marshal.Copy(m_reviewWindowInfoManagement.reviewWindowInfoItemArray[iTargetWindowID - 1].cpInputImage + (iImageSize - size), inputData, 0, size);

                            inputFileStream.Write(inputData, 0, size);
                            size = size - size;
                        }

                        iPos++;
                    }
                }
            }
            catch (DortanexPhotoProException qE)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + qE.Message, false);
                throw;
            }
            catch (Exception e)
            {
                // Unlike dumpPreliminaryInputImage, failures are thrown. A
                // DortanexPhotoProException passes through unchanged. Any other exception is
                // logged, recorded with logOut(ERROR_CODE_C_17), and rethrown wrapped as C17 with
                // the original as inner exception.
                DortanexPhotoProUtility.Log("Exception occurred msg:" + e.Message, false);

                DortanexPhotoProException sE_new = new DortanexPhotoProException(E_ErrMsgID.C17,
                    E_ErrMsgID.C17.ToString(), e);

                logOut(ERROR_CODE_C_17);
                throw sE_new;
            }
            finally
            {
                inputData = null;
                // The window's input pointer is cleared whether the dump succeeded or failed.
                // After this call the window entry no longer refers to its input image, although
                // the native memory itself is not released here.
                m_reviewWindowInfoManagement.reviewWindowInfoItemArray[iTargetWindowID - 1].cpInputImage = IntPtr.Zero;
                DortanexPhotoProUtility.garbageCollect();
            }
        }
        /// <summary>
        /// ダンプファイルより入力画像を取得する
        /// </summary>
        /// <param name="currentPath">ファイル名</param>
        void getInputImageFromDumpFile(string currentPath)
        {
            // 使用済みのＧＣのオブジェクトをファイナライザ処理を行いメモリを確実に解放するメソッドの呼び出し
            DortanexPhotoProUtility.garbageCollect();

            byte[] fileData = null;

            // errorNumber starts as C14 and is logged in finally unless throwDortanexException sets
            // it to null. This code does not clear it on the success path.
            string errorNumber = ERROR_CODE_C_14;
            try
            {
                // The whole file is copied into m_InputSurface, which must point to native memory
                // at least as large as the file. The file length alone decides how many bytes are
                // written.
                using (FileStream inputFileStream = new FileStream(currentPath, FileMode.Open, FileAccess.Read))
                {
                    fileData = new byte[INPUT_BITMAP_ARRAY_SIZE];
                    // The byte count comes from the file itself, not from a length supplied by the
                    // caller.
                    int size = (int)inputFileStream.Length;
                    int iPos = 0;

                    //  先頭から読み込みを行う
                    inputFileStream.Position = 0;

                    while (size > 0)
                    {
                        if (size > INPUT_BITMAP_ARRAY_SIZE)
                        {
                            inputFileStream.Read(fileData, 0, INPUT_BITMAP_ARRAY_SIZE);
                            Marshal.Copy(fileData, 0, m_InputSurface + iPos * INPUT_BITMAP_ARRAY_SIZE, INPUT_BITMAP_ARRAY_SIZE);
                            size = size - INPUT_BITMAP_ARRAY_SIZE;
                        }

                        if (size <= INPUT_BITMAP_ARRAY_SIZE)
                        {
                            inputFileStream.Read(fileData, 0, size);
                            // The tail offset is the file length minus the remaining size, the
                            // same rule the dump methods use. A file written by dumpInputImage is
                            // therefore read back to the same offsets.
                            Marshal.Copy(fileData, 0, m_InputSurface + ((int)inputFileStream.Length - size), size);
                            size = size - size;
                        }

                        iPos++;
                    }
                }
            }
            catch (DortanexPhotoProException sE)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + sE.Message, false);
                throw;
            }
            catch (Exception e)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + e.Message, false);
                // Non-Dortanex exceptions are handed to throwDortanexException, while Dortanex
                // exceptions are rethrown as they are after logging.
                DortanexPhotoProException.throwDortanexException(e, ref errorNumber);
            }
            finally
            {
                if (errorNumber != null)
                {
                    logOut(errorNumber);
                }

                fileData = null;

                DortanexPhotoProUtility.garbageCollect();
            }
        }

        /// <summary>
        /// 出力画像をファイルへ書き出す
        /// </summary>
        void dumpOutputTempImage(string outPath, int iImageSize, int iHeight, IntPtr pOutputImage, bool isFirst)
        {
            DortanexPhotoProUtility.Log("dump to file size:" + iImageSize, false);

            // 使用済みのＧＣのオブジェクトをファイナライザ処理を行いメモリを確実に解放するメソッドの呼び出し
            DortanexPhotoProUtility.garbageCollect();

            byte[] inputData = null;

            try
            {
                // Opened ReadWrite because an existing file's header must be read and patched
                // before the new pixel data is appended.
                FileStream inputFileStream = null;
                using (inputFileStream = new FileStream(outPath, FileMode.OpenOrCreate, FileAccess.ReadWrite))
                {
                    inputData = new byte[INPUT_BITMAP_ARRAY_SIZE];
                    //ファイルが存在しているかつ中にデータがあったら
                    if (inputFileStream.Length != 0)
                    {
                        //1ラインごとに出力処理を行うので、ラインの最後がきたら、<初回以外：ファイルサイズ加算・Ｈサイズ加算・	先頭集中>
                        inputFileStream.Seek(0, SeekOrigin.Begin);

                        // The first 54 bytes are the BMP file and info headers. The 32-bit file
                        // size sits at offset 2 and the 32-bit height at offset 22, and both are
                        // read and written with BitConverter.
                        byte[] BitmapHead = new byte[54];
                        inputFileStream.Read(BitmapHead, 0, BitmapHead.Length);
                        // Each new block brings its own 54-byte header, which is not written
                        // again, so only iImageSize - 54 bytes are added. Example: a stored size
                        // of 1,054 and a 554-byte block give 1,054 + 554 - 54 = 1,554.
                        int newSize = BitConverter.ToInt32(BitmapHead, 2) + iImageSize - 54;

                        //ハイトをチェックして、
                        int newHeight = BitConverter.ToInt32(BitmapHead, 22) + iHeight;

                        // Heights add up block by block: a stored 10 plus an iHeight of 5 gives
                        // 15. The patched header is then written back in place, and the stream
                        // seeks to the end so the new pixels land after the existing ones.
                        byte[] dataLong = BitConverter.GetBytes(newSize);
                        byte[] heightLong = BitConverter.GetBytes(newHeight);

                        dataLong.CopyTo(BitmapHead, 2);
                        heightLong.CopyTo(BitmapHead, 22);

                        //  先頭に移動
                        inputFileStream.Seek(0, SeekOrigin.Begin);

                        //	先頭に書き込み
                        inputFileStream.Write(BitmapHead, 0, BitmapHead.Length);

                        //	後ろに移動
                        inputFileStream.Seek(0, SeekOrigin.End);
                    }
                    //初回時は単純に、バイトデータを書き込んでいく
                    else
                    {
                        // For a new or empty file the block's own 54-byte header is copied as it
                        // is. Later blocks only patch its size and height fields.
                        Marshal.Copy(pOutputImage, inputData, 0, 54);
                        inputFileStream.Write(inputData, 0, 54);
                    }

                    // Both paths skip the block's first 54 bytes here, so iImageSize is expected
                    // to be at least 54. The loop copies the rest in chunks and stops when sizePos
                    // equals iImageSize exactly.
                    int sizePos = 54;

                    while (sizePos != iImageSize)
                    {
                        // 倍数区切れで読み込みを行う
                        if ((iImageSize - sizePos) >= INPUT_BITMAP_ARRAY_SIZE)
                        {
                            Marshal.Copy(pOutputImage + sizePos, inputData, 0, INPUT_BITMAP_ARRAY_SIZE);
                            inputFileStream.Write(inputData, 0, INPUT_BITMAP_ARRAY_SIZE);
                            sizePos += INPUT_BITMAP_ARRAY_SIZE;
                        }
                        //残りの端数の読み込み。
                        else
                        {
                            int remainSize = iImageSize - sizePos;
                            Marshal.Copy(pOutputImage + sizePos, inputData, 0, remainSize);
                            inputFileStream.Write(inputData, 0, remainSize);
                            sizePos += remainSize;
                        }
                    }

                    //後処理
                    inputFileStream.Close();
                }
                inputFileStream = null;
            }
            catch (DortanexPhotoProException sE)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + sE.Message, false);
                throw;
            }
            catch (Exception e)
            {
                DortanexPhotoProUtility.Log("Exception occurred msg:" + e.Message, false);

                DortanexPhotoProException sE_new = new DortanexPhotoProException(E_ErrMsgID.C17,
                    E_ErrMsgID.C17.ToString(), e);

                logOut(ERROR_CODE_C_17);
                throw sE_new;
            }
            finally
            {
                inputData = null;
                DortanexPhotoProUtility.garbageCollect();
            }
        }


        /// <summary>
        /// ループ画像の再計算が必要なら、trueを返値で返す
        /// </summary>
        public bool decisionLoupe(RectangleF _rect, ImageFileInfo _info, bool check = false)
        {
            bool isAlready = false;

            uint dataFormat = _info.DataFormat;

            // X3Fのみの特別判定
            if ((dataFormat >= X3F_DATAFORMAT_MIN && dataFormat <= X3F_DATAFORMAT_MAX) ||
                _info.FileType == EmFileType.E_JPEG8OUT || _info.FileType == EmFileType.E_PNGOUT)
            {

            }
            else
            {
                // Formats outside the X3F range, other than JPEG8OUT and PNGOUT, always report
                // that a recalculation is needed, and m_L_pre_* is not touched.
                return true;
            }

            // m_L_pre_L/R/T/B hold the last loupe window. The stored image is reused (false) only
            // while _rect lies entirely inside it; any edge crossing it leads to true.
            if (m_L_pre_L > _rect.X || m_L_pre_R < _rect.X + _rect.Width || m_L_pre_T > _rect.Y || m_L_pre_B < _rect.Y + _rect.Height)
            {
                // 以下、条件に外れた場合の再構築

                // LOUPE判定サイズを割合で取得(0.9)
                double zoom_W = (int)m_thr_L_zoom_pix_W * (double)0.9;
                double zoom_H = (int)m_thr_L_zoom_pix_H * (double)0.9;

                // LOUPE判定サイズに対しての遊び。
                double drag_W = (m_thr_L_zoom_pix_W - zoom_W) * m_thr_L_drag_margin;
                // The threshold is truncated to int before the 0.9 factor, and the margin is the
                // remaining 10% scaled by m_thr_L_drag_margin. Example: m_thr_L_zoom_pix_W = 1000
                // gives zoom_W = 900, and a margin of 0.5 gives drag_W = (1000 - 900) * 0.5 = 50.
                double drag_H = (m_thr_L_zoom_pix_H - zoom_H) * m_thr_L_drag_margin;

                // With check set the method only reports and does not move the window. The same
                // rectangle therefore keeps returning true until a call without check recenters
                // the window.
                if (!check)
                {
                    // 上下左右の４値を新たに算出
                    m_L_pre_L = _rect.X + _rect.Width / 2f - m_thr_L_zoom_pix_W / (double)2;
                    // The window is centered on _rect at full zoom size, then shrunk by the margin
                    // on each side. Example: center x 2000, width 1000 and drag_W 50 give L = 1500
                    // + 50 = 1550 and R = 2500 - 50 = 2450.
                    m_L_pre_R = m_L_pre_L + m_thr_L_zoom_pix_W;
                    m_L_pre_T = _rect.Y + _rect.Height / 2f - m_thr_L_zoom_pix_H / (double)2;
                    m_L_pre_B = m_L_pre_T + m_thr_L_zoom_pix_H;

                    // LOUPE判定サイズの域外の場合の遊びを考慮
                    m_L_pre_L += drag_W;
                    m_L_pre_R -= drag_W;
                    m_L_pre_T += drag_H;
                    m_L_pre_B -= drag_H;
                }

                isAlready = true;
            }
            else
            {
                // 以下、条件に満足している場合の再利用
                isAlready = false;

            }
            return isAlready;
        }


        public void init_decision()
        {
            // Clears the memory shared by decision, decision_A and decision_B. A fit-in ratio of 0
            // makes the next decision call take its ratio as the new baseline. Int32.MaxValue drag
            // bounds leave any display left or top edge below them, so the next decision_B still
            // chooses zoom development.
            m_pre_fitin_ratio = 0;

            m_pre_dispay_ratio = 0;

            m_pre_designation = 65535;
            m_pre_drag_left = Int32.MaxValue;
            m_pre_drag_rgith = Int32.MaxValue;
            m_pre_drag_top = Int32.MaxValue;
            m_pre_drag_buttom = Int32.MaxValue;
            m_pre_width = Int32.MaxValue;
            m_pre_height = Int32.MaxValue;
        }

        public EDevelopingDesignation decision(E_RPEventID eID, double _ratio, Rectangle _rect, ImageFileInfo _info, ref ClassAdjustmentParameters _param, bool isFirst, bool isZoomReviewMode, bool isSavePreValue, bool isFullResMode, bool isBtnFullresVisibl, bool isFitMode, E_LOUPELOCK_STATUS eLpStatus)
        {
            // The threshold is reset on every call and raised to 1.85 only for the JPEG/PNG
            // process versions selected below, so it never carries over between calls.
            m_thr_decision = 1.5;

            if (_info.DataFormat == 0)
            {
                // DataFormatが取得できていない場合、ここで取得
                getInputImageDataformat(_info);
            }

            uint dataFormat = _info.DataFormat;




            // Only DataFormat values inside the X3F range skip this block. JPEG8OUT and PNGOUT
            // only adjust the threshold and continue to the shared path below. Every other non-X3F
            // type returns from inside this block.
            if (!(dataFormat >= X3F_DATAFORMAT_MIN && dataFormat <= X3F_DATAFORMAT_MAX))
            {

                // PNG,JPEG,HEIF,AVIF判定
                if (_info.FileType == EmFileType.E_JPEG8OUT || _info.FileType == EmFileType.E_PNGOUT)
                {
                    // JPEG,HEIF,AVIF判定
                    if (_param.eProcessVersion < EmCorpusDivide.SF_PP7fjpg || _param.eProcessVersion >= EmCorpusDivide.SF_PP7fvav)
                    {
                        // Process versions below SF_PP7fjpg, or at or above SF_PP7fvav, use the
                        // higher threshold; versions in between keep 1.5.
                        m_thr_decision = 1.85;
                    }
                }
                else
                {
                    // RP専用判定
                    if (eID == E_RPEventID.PREVIEW_CANCEL_COMMAND)
                    {
                        // プレビューキャンセルコマンドは画像に関係なく条件に満足する
                        return EDevelopingDesignation.E_DevelopingDesignation_INVALID;
                    }
                    else if (eID == E_RPEventID.PARAM_CHANGE_EVENT_OUT_IMG_SIZE)
                    {
                        // パラメータ変更時通知かつ出力画像サイズ再計算であれば、必ず再計算する
                        return (EDevelopingDesignation)_param.uiDevelopingDesignation;
                    }
                    else if (_param.uiDevelopingDesignation == (UInt32)EDevelopingDesignation.E_DevelopingDesignation_PROOF && eLpStatus == E_LOUPELOCK_STATUS.HofReserved)
                    {
                        // A PROOF designation is kept unchanged while the loupe lock status is
                        // HofReserved.
                        return (EDevelopingDesignation)_param.uiDevelopingDesignation;
                    }
                    else
                    {
                        // Otherwise the designation is rewritten. It becomes FINISH in
                        // full-resolution mode, or for a button event with the full-resolution
                        // button visible outside fit mode. In every other case it becomes DRAPERE.
                        if (isFullResMode)
                        {
                            _param.uiDevelopingDesignation = (uint)EDevelopingDesignation.E_DevelopingDesignation_FINISH;
                        }
                        else if (isBtnFullresVisibl && eID == E_RPEventID.BUTTON_EVENT && isFitMode == false)
                        {
                            _param.uiDevelopingDesignation = (uint)EDevelopingDesignation.E_DevelopingDesignation_FINISH;
                        }
                        else
                        {
                            _param.uiDevelopingDesignation = (uint)EDevelopingDesignation.E_DevelopingDesignation_DRAPERE;
                        }
                        return (EDevelopingDesignation)_param.uiDevelopingDesignation;
                    }
                }
            }



            // Events that is_decision rejects keep whatever designation the parameters already
            // carry. A RETRY event clears the stored state inside is_decision before the checks
            // below.
            if (!is_decision(eID))
            {
                return (EDevelopingDesignation)_param.uiDevelopingDesignation;
            }

            // The first ratio seen after init_decision becomes the fit-in baseline for later
            // calls.
            if (m_pre_fitin_ratio == 0)
            {
                m_pre_fitin_ratio = _ratio;
            }

            // Ratios below baseline times threshold go to the full/draft choice, and all others go
            // to the zoom choice. Example: baseline 0.25 and threshold 1.5 give 0.375, so a ratio
            // of 0.3 goes to decision_A and 0.5 goes to decision_B.
            if (_ratio < m_pre_fitin_ratio * m_thr_decision)
            {
                if (is_decision_A(eID))
                {
                    decision_A(_ratio, _info, ref _param, isFirst, isZoomReviewMode, isSavePreValue);
                    return (EDevelopingDesignation)_param.uiDevelopingDesignation;
                }
                // PREVIEW_CANCEL_COMMAND is the only event is_decision_A rejects; here it yields
                // INVALID without changing the parameters.
                return EDevelopingDesignation.E_DevelopingDesignation_INVALID;
            }

            // ZOOM_EVENT_EXE is passed as isRpEventMode, which forces zoom development in
            // decision_B even when nothing else changed.
            return decision_B(_ratio, _rect, ref _param, isSavePreValue, eID == E_RPEventID.ZOOM_EVENT_EXE);
        }

        public bool is_decision(E_RPEventID eID)
        {
            bool isCalc = false;
            // RETRY_EVENT_EXE resets the stored state and then counts as a recalculation. The
            // listed part, mask, loupe, parameter-change, thumbnail and cancel-clear events return
            // false, and every other event returns true.
            switch (eID)
            {
                case E_RPEventID.RETRY_EVENT_EXE:
                    init_decision();
                    isCalc = true;
                    break;

                case E_RPEventID.PART_EVENT_EXE:     //x3f変更
                case E_RPEventID.MASK_EVENT_EXE:     //x3f変更
                case E_RPEventID.LOUPE_EVENT_EXE:
                case E_RPEventID.PARAM_CHANGE_EVENT_OUT_IMG_SIZE:
                case E_RPEventID.PARAM_CHANGE_EVENT:
                case E_RPEventID.PARAM_CHANGE_EVENT_USE_PRE_IMG:
                case E_RPEventID.THM_EVENT_MATCH_DISP:
                case E_RPEventID.CANCEL_CLEAR_EVENT:
                    break;
                default:
                    isCalc = true;
                    break;
            }
            return isCalc;
        }

        /// <summary>
        ///     これ用の判定を追加の場合、こっち
        /// </summary>
        private bool is_decision_A(E_RPEventID eID)
        {
            bool isCalc = false;
            if (eID == E_RPEventID.PREVIEW_CANCEL_COMMAND)
            {

            }
            else
            {
                isCalc = true;
            }
            return isCalc;
        }

        public void decision_A(double _ratio, ImageFileInfo _info, ref ClassAdjustmentParameters _param, bool isFirst, bool isZoomReviewMode, bool isSavePreValue)
        {
            // The area scale starts at m_thr_ratio and is divided by _ratio when _ratio is
            // smaller. Example: m_thr_ratio 0.5 and _ratio 0.25 give 2.0, while a _ratio of 0.5 or
            // more keeps 0.5.
            double dTemp_thr_ratio = m_thr_ratio;

            // 共通補正判定
            if (_ratio < dTemp_thr_ratio)
            {
                dTemp_thr_ratio /= _ratio;
            }
            // x3f binning

            int x3f_hard_binning = 1;
            // Binning applies only on the first call, for SIGMARAW data with DataFormat between
            // SF_X3F_YYY and SF_X3F_14bits and the binning setting off. The factor is 1 below ISO
            // 800, 2 below 1600, 3 below 6400, and 4 otherwise.
            if (isFirst == true)
            {
                if (_info.FileType == EmFileType.E_SIGMARAW)
                {
                    UInt32 formatRESX3 = _info.DataFormat;
                    if (formatRESX3 >= (UInt32)EmDF.SF_X3F_YYY &&
                        formatRESX3 <= (UInt32)EmDF.SF_X3F_14bits &&
                        _param.eBinningSetting == EBinningSettingParameters.E_BINNING_OFF)
                    {
                        if (_param.ulIsoSpeed < 800)
                            x3f_hard_binning = 1;
                        else if (_param.ulIsoSpeed < 1600)
                            x3f_hard_binning = 2;
                        else if (_param.ulIsoSpeed < 6400)
                            x3f_hard_binning = 3;
                        else
                            x3f_hard_binning = 4;
                    }
                }
            }
            // PRWIT-1434：物理binning(x,y/2,2)画像にm_thr_L_zoom_pix_W=3328, m_thr_L_zoom_pix_H=2777x2があるので、
            // x3f物理binning(x,y/2,2)の画像でも物理画像と同じ縮小率になるように、以下で物理binning分の計算を補っています。
            if (_param.usWidth / x3f_hard_binning * dTemp_thr_ratio * (_param.usHeight / x3f_hard_binning) * dTemp_thr_ratio < m_thr_pix)
            {
                // FINISH is chosen when the binned area, scaled on both axes, is below m_thr_pix.
                // Example: 6000 x 4000 with factor 2 and scale 2.0 gives 3000 * 2.0 * 2000 * 2.0 =
                // 24,000,000 to compare.
                _param.uiDevelopingDesignation = (uint)EDevelopingDesignation.E_DevelopingDesignation_FINISH;
            }
            else if (_ratio >= m_thr_ratio)
            {
                // Otherwise a display ratio at or above m_thr_ratio still means FINISH, and only a
                // smaller ratio falls to DRAPERE.
                _param.uiDevelopingDesignation = (uint)EDevelopingDesignation.E_DevelopingDesignation_FINISH;
            }
            else
            {
                _param.uiDevelopingDesignation = (uint)EDevelopingDesignation.E_DevelopingDesignation_DRAPERE;
            }

            // Saving resets the drag bounds to Int32.MaxValue and copies the fit-in baseline into
            // m_save_pre_fitin_ratio. A later switch to decision_B therefore develops the zoom
            // area again instead of reusing an old one.
            if (isSavePreValue == true)
            {
                m_pre_designation = _param.uiDevelopingDesignation;
                m_pre_dispay_ratio = _ratio;
                m_pre_drag_left = Int32.MaxValue;
                m_pre_drag_rgith = Int32.MaxValue;
                m_pre_drag_top = Int32.MaxValue;
                m_pre_drag_buttom = Int32.MaxValue;
                m_pre_width = Int32.MaxValue;
                m_pre_height = Int32.MaxValue;

                m_save_pre_fitin_ratio = m_pre_fitin_ratio;
            }

            if (false == isZoomReviewMode)
            {
                // Outside zoom review the zoom rectangles are set to the inverted form of left/top
                // 65535 and right/bottom 0, and the display ratio to Int32.MaxValue over
                // Int32.MaxValue.
                _param.usZoomDisplayLeft = 65535;
                _param.usZoomDisplayRight = 0;
                _param.usZoomDisplayTop = 65535;
                _param.usZoomDisplayBottom = 0;
                _param.usZoomLeft = 65535;
                _param.usZoomRight = 0;
                _param.usZoomTop = 65535;
                _param.usZoomBottom = 0;
                _param.srDisplayRatio.slDen = Int32.MaxValue;
                _param.srDisplayRatio.slNum = Int32.MaxValue;
            }
        }

        public EDevelopingDesignation decision_B(double _ratio, Rectangle _rect, ref ClassAdjustmentParameters _param, bool isSavePreValue, bool isRpEventMode = false)
        {
            double _l = 0.0;
            double _t = 0.0;
            double _r = 0.0;
            double _b = 0.0;

            // The requested rectangle is first slid inside the image: a negative X becomes 0, and
            // one running past the width is moved back to width minus rectangle width. Example:
            // width 4000, X 3500 and rectangle width 1000 give left 3000 and right 4000.
            _l = _rect.X;
            if (_l < 0.0)
            {
                _l = 0.0;
            }
            if (_l + _rect.Width > _param.usWidth)
            {
                _l = (_param.usWidth - _rect.Width);
            }

            _t = _rect.Y;
            if (_t < 0.0)
            {
                _t = 0.0;
            }
            if (_t + _rect.Height > _param.usHeight)
            {
                _t = (_param.usHeight - _rect.Height);
            }

            _r = _rect.Width + _l;
            _b = _rect.Height + _t;

            // A rectangle wider or taller than the image leaves a negative left or top after the
            // slide. These checks pin it to 0, and the right or bottom is then capped at the image
            // size.
            if ((int)_l < 0)
            {
                _l = 0.0;
            }
            if ((int)_t < 0)
            {
                _t = 0.0;
            }

            if (_r > _param.usWidth)
            {
                _r = _param.usWidth;
            }
            if (_b > _param.usHeight)
            {
                _b = _param.usHeight;
            }

            // ここで格納
            _param.usZoomDisplayLeft = (ushort)_l;
            _param.usZoomDisplayTop = (ushort)_t;
            _param.usZoomDisplayRight = (ushort)_r;
            _param.usZoomDisplayBottom = (ushort)_b;

            // The development area extends the display rectangle by m_thr_margin of its height and
            // width on each side, clamped to the image. Example: display 3000..4000 with
            // m_thr_margin 0.25 gives 2750..4250, capped to 2750..4000.
            double dTemp_thr_v = (_param.usZoomDisplayBottom - _param.usZoomDisplayTop) * m_thr_margin;
            double dTemp_thr_h = (_param.usZoomDisplayRight - _param.usZoomDisplayLeft) * m_thr_margin;

            double zoom_left = _param.usZoomDisplayLeft - dTemp_thr_h;
            double zoom_top = _param.usZoomDisplayTop - dTemp_thr_v;
            double zoom_right = _param.usZoomDisplayRight + dTemp_thr_h;
            double zoom_bottom = _param.usZoomDisplayBottom + dTemp_thr_v;

            if (zoom_left < 0.0)
            {
                zoom_left = 0.0;
            }

            if (zoom_top < 0.0)
            {
                zoom_top = 0.0;
            }

            if (zoom_right > _param.usWidth)
            {
                zoom_right = _param.usWidth;
            }

            if (zoom_bottom > _param.usHeight)
            {
                zoom_bottom = _param.usHeight;
            }

            // 共通判定
            double dTemp_thr_ratio = m_thr_ratio;
            // Same scale as in decision_A: m_thr_ratio, divided by _ratio when _ratio is smaller.
            if (_ratio < dTemp_thr_ratio)
            {
                dTemp_thr_ratio /= _ratio;
            }

            double zoom_width = (zoom_right - zoom_left);
            double zoom_height = (zoom_bottom - zoom_top);


            // Below m_thr_zoom_pix the area is enlarged to m_thr_zoom_pix pixels around the
            // display center, keeping the width:height proportion reduced by its greatest common
            // divisor. Example: 1500 x 1000 has divisor 500, so 3:2. With 6,000,000, _x =
            // sqrt(6,000,000 / 6) = 1000, giving 3000 x 2000.
            if (zoom_width * dTemp_thr_ratio * zoom_height * dTemp_thr_ratio < m_thr_zoom_pix)
            {
                double gcdValue = Gcd((double)(zoom_right - zoom_left), (double)(zoom_bottom - zoom_top));
                double _hw = (double)(zoom_right - zoom_left) / gcdValue;
                double _hh = (double)(zoom_bottom - zoom_top) / gcdValue;

                double _x = Math.Sqrt(m_thr_zoom_pix / (_hw * _hh));
                double _w = _x * _hw;
                double _h = _x * _hh;

                double startX = _param.usZoomDisplayLeft + (_param.usZoomDisplayRight - _param.usZoomDisplayLeft) / 2;
                double startY = _param.usZoomDisplayTop + (_param.usZoomDisplayBottom - _param.usZoomDisplayTop) / 2;

                // Left and top are clamped at 0, and right and bottom at the image size, without
                // shifting the opposite edge. Near a border the result is therefore smaller than
                // _w or _h.
                double tempvalue1 = (startX - _w / 2);
                if (tempvalue1 < 0.0)
                {
                    tempvalue1 = 0.0;
                }
                _param.usZoomLeft = (ushort)Math.Round(tempvalue1);

                double tempvalue2 = _param.usZoomLeft + _w;
                if (tempvalue2 > _param.usWidth)
                {
                    tempvalue2 = _param.usWidth;
                }
                _param.usZoomRight = (ushort)Math.Round(tempvalue2);

                double tempvalue3 = (startY - _h / 2);
                if (tempvalue3 < 0.0)
                {
                    tempvalue3 = 0.0;
                }
                _param.usZoomTop = (ushort)Math.Round(tempvalue3);

                double tempvalue4 = _param.usZoomTop + _h;
                if (tempvalue4 > _param.usHeight)
                {
                    tempvalue4 = _param.usHeight;
                }
                _param.usZoomBottom = (ushort)Math.Round(tempvalue4);
            }
            else
            {
                // Otherwise the margin-extended area is used as it stands, truncated to ushort.
                _param.usZoomLeft = (ushort)zoom_left;
                _param.usZoomRight = (ushort)zoom_right;
                _param.usZoomTop = (ushort)zoom_top;
                _param.usZoomBottom = (ushort)zoom_bottom;
            }

            // Drag bounds lie between the display edge and the development edge, m_thr_drag_margin
            // of the way out. Example: display left 3000, development left 2750 and margin 0.5
            // give 3000 - 250 * 0.5 = 2875.
            double drag_left = _param.usZoomDisplayLeft - (double)((_param.usZoomDisplayLeft - _param.usZoomLeft) * m_thr_drag_margin);
            double drag_right = _param.usZoomDisplayRight + (double)((_param.usZoomRight - _param.usZoomDisplayRight) * m_thr_drag_margin);
            double drag_top = _param.usZoomDisplayTop - (double)((_param.usZoomDisplayTop - _param.usZoomTop) * m_thr_drag_margin);
            double drag_bottom = _param.usZoomDisplayBottom + (double)((_param.usZoomBottom - _param.usZoomDisplayBottom) * m_thr_drag_margin);

            // decisionB
            if (_ratio != m_pre_dispay_ratio)
            {
                _param.uiDevelopingDesignation = (uint)EDevelopingDesignation.E_DevelopingDesignation_ZOOMDEVELOP;
            }
            else if (_param.usZoomDisplayLeft < m_pre_drag_left
                || _param.usZoomDisplayRight > m_pre_drag_rgith
                || _param.usZoomDisplayTop < m_pre_drag_top
                || _param.usZoomDisplayBottom > m_pre_drag_buttom)
            {
                _param.uiDevelopingDesignation = (uint)EDevelopingDesignation.E_DevelopingDesignation_ZOOMDEVELOP;
            }
            else if (m_save_pre_fitin_ratio != m_pre_fitin_ratio)
            {
                _param.uiDevelopingDesignation = (uint)EDevelopingDesignation.E_DevelopingDesignation_ZOOMDEVELOP;
            }
            else if (isRpEventMode == true)     // ズーム画像のリロードが必要なら、強制的に
            {
                _param.uiDevelopingDesignation = (uint)EDevelopingDesignation.E_DevelopingDesignation_ZOOMDEVELOP;
            }
            else if (_param.usWidth != m_pre_width || _param.usHeight != m_pre_height)
            {
                _param.uiDevelopingDesignation = (uint)EDevelopingDesignation.E_DevelopingDesignation_ZOOMDEVELOP;
            }
            else
            {
                return EDevelopingDesignation.E_DevelopingDesignation_INVALID;
            }

            if (_param.uiDevelopingDesignation == (uint)EDevelopingDesignation.E_DevelopingDesignation_ZOOMDEVELOP)
            {
                // Eight fixed bits of ulFieldPresents3 are set together each time zoom development
                // is chosen; bit 5 is added below only when the display ratio is rewritten.
                _param.ulFieldPresents3 |= (1 << 9);
                _param.ulFieldPresents3 |= (1 << 10);
                _param.ulFieldPresents3 |= (1 << 11);
                _param.ulFieldPresents3 |= (1 << 12);
                _param.ulFieldPresents3 |= (1 << 26);
                _param.ulFieldPresents3 |= (1 << 27);
                _param.ulFieldPresents3 |= (1 << 28);
                _param.ulFieldPresents3 |= (1 << 29);

                if (m_pre_dispay_ratio != _ratio || m_save_pre_fitin_ratio != m_pre_fitin_ratio)
                {
                    // The display ratio is stored as a percentage fraction. Above 1.0 it is 100 *
                    // ratio over 1, so 2.0 gives 200/1. Otherwise it is 100 over the rounded
                    // reciprocal, so 0.25 gives 100/4 and 0.3 gives 100/3.
                    if (_ratio > 1.0)
                    {
                        _param.srDisplayRatio.slDen = 1;
                        _param.srDisplayRatio.slNum = (int)(100.0 * _ratio);
                    }
                    else
                    {

                        _param.srDisplayRatio.slDen = (int)Math.Round(100.0 / (100 * _ratio), 0, MidpointRounding.AwayFromZero);
                        _param.srDisplayRatio.slNum = 100;
                    }

                    _param.ulFieldPresents3 |= (1 << 5);
                }

                // Drag bounds and image size are saved only on request; they are what lets a later
                // call with an unchanged view return INVALID.
                if (isSavePreValue == true)
                {
                    m_pre_designation = _param.uiDevelopingDesignation;
                    m_pre_drag_left = drag_left;
                    m_pre_drag_rgith = drag_right;
                    m_pre_drag_top = drag_top;
                    m_pre_drag_buttom = drag_bottom;
                    m_pre_width = _param.usWidth;
                    m_pre_height = _param.usHeight;
                }
            }
            else
            {
                _param.usZoomDisplayLeft = 65535;
                _param.usZoomDisplayRight = 0;
                _param.usZoomDisplayTop = 65535;
                _param.usZoomDisplayBottom = 0;
                _param.usZoomLeft = 65535;
                _param.usZoomRight = 0;
                _param.usZoomTop = 65535;
                _param.usZoomBottom = 0;
                _param.srDisplayRatio.slDen = Int32.MaxValue;
                _param.srDisplayRatio.slNum = Int32.MaxValue;
            }

            if (isSavePreValue == true)
            {
                // Ratio and fit-in baseline are saved last, so the comparisons above used the
                // values from the previous call.
                m_pre_dispay_ratio = _ratio;
                m_save_pre_fitin_ratio = m_pre_fitin_ratio;
            }

            return (EDevelopingDesignation)_param.uiDevelopingDesignation;
        }


        private static double Gcd(double a, double b)
        {

            while (a < b) return Gcd(b, a);
            // Euclid's algorithm on doubles with the remainder operator, after swapping so that a
            // >= b. Example: (1000, 1500) is swapped to (1500, 1000); 1500 % 1000 = 500 and 1000 %
            // 500 = 0, so it returns 500. Gcd(x, 0) returns x.
            while (b != 0)
            {
                double tmp = a % b;
                a = b;
                b = tmp;
            }
            return a;
        }


        public void preliminaryStop(bool isCancel = false, bool isOpen = true, bool isSelect = false)
        {
            // isOpen only ever sets m_isOpen to true here; passing false leaves it unchanged.
            if (isOpen)
            {
                System.Console.WriteLine("★★★★★★★★★★★ preliminaryStop 開く前だと事前は再開できない");
                m_isOpen = isOpen;
            }

            // Cancel combined with select sets m_isSel, which makes the wait loop below request
            // cancellation again on every pass.
            if (isCancel & isSelect)
            {//プレビューでのキャンセルできない移行のキャンセルは使用しない　事前を強制的に終了するよう変更
                m_isSel = true;
            }
            System.Console.WriteLine("---------------------------- preliminaryStop ... start -----------------------------");
            // m_isPreliminary tells whether preliminary development is running. This method never
            // changes it, so the wait below ends only when it reads false.
            if (m_isPreliminary)
            {
                if (isCancel)
                {

                    //キャンセルはCopyManager以外を直接叩かない（手持ちの画像が中途半端に破棄されて、次回のアサインで黒くなる）

                    System.Console.WriteLine(System.DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff") + "★★★★★★★★★★★ DLLにキャンセルを持ち帰ってもらう設定[完了]");
                    m_preliminaryCancel = true;
                }

                System.Console.WriteLine("preliminaryStop 終了待ち start: " + System.DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff"));
                // Termination is requested before the wait and again on every 100 ms pass. There
                // is no timeout, so the calling thread blocks until the flag clears.
                m_trminatePreliminary = true;
                while (m_isPreliminary)
                {

                    if (m_isSel)
                    {//セレクト開く前にプレビューキャンセル
                        m_preliminaryCancel = true;
                    }
                    m_trminatePreliminary = true;
                    System.Console.WriteLine("preliminaryStop 終了待ち ...." + System.DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff"));
                    System.Threading.Thread.Sleep(100);
                }
                System.Console.WriteLine("preliminaryStop 終了待ち   end: " + System.DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff"));


                // After a normal stop the request flags are cleared so the next preliminary run
                // can start; after a cancel they stay set.
                if (!isCancel)
                {
                    m_trminatePreliminary = false;
                    m_preliminaryCancel = false;
                }
            }
            else
            {
                // When nothing is running, all three request flags, including m_isSel, are
                // cleared.
                m_isSel = false;
                m_trminatePreliminary = false;
                m_preliminaryCancel = false;
            }
            System.Console.WriteLine("---------------------------- preliminaryStop ... end -----------------------------");
        }
    }
}
