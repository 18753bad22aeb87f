/*
 * Bundles what one image-processing request carries: file info, input image pointer and area, lens
 * info, adjustment parameters and their auto counterpart, filter and picker settings, progress and
 * edit-end callbacks, an opaque window object and an output buffer pointer. The constructor leaves
 * every reference null and every pointer zero, with black-and-white filter mode and the natural
 * auto-adjust picker mode as defaults. Copy takes its own copy of the adjustment parameters but
 * shares every other reference and pointer with the source.
 */
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using System;
using System.Collections.Generic;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    public class FuncImagePram
    {
        #region メンバ変数

        // ファイル情報
        private ImageFileInfo m_fileInfo;
        // プログレスバー用コールバック関数（水平方向）
        private funcPtrPercentage m_progressBarCallBack;
        // 画像編集終了処理関数
        private funcImageEditEndPtr m_imageEditEndCallBack;
        // 調整パラメータクラス
        public ClassAdjustmentParameters m_clsAdjustmentParameters;
        // 入力データ（画像本体）
        private IntPtr m_cpInputImage;
        // 画像サイズ
        private stRECT m_rcInputImagePixel;
        // レンズプロファイル情報検索の情報へのポインタ（独自）
        private IntPtr m_cpLensInfo;
        // フィルターモード
        private EmFilterMode m_filterMode;
        // 自動調整値ミックス時
        public ClassAdjustmentParameters m_clsAutoAdjustmentParameters;

        // ピッカーモード
        private E_SELF_ADJ m_eType;
        // ピッカー位置X
        private ushort m_usPickerPositionX;
        // ピッカー位置Y
        private ushort m_usPickerPositionY;

        // ユーザーデータ
        private Object m_RevForm;

        // 外部から渡された出力バッファに渡したいのでフィールドに記憶。
        private IntPtr m_cpOutputImage;

        // トーンカーブ, ヒストグラムの更新を行うかどうかのフラグ
        private Boolean m_bNeedToneCurveHistogramUpdate;

        /// <summary>
        /// This preliminary selection state is not transferred by Copy; a copied object keeps its
        /// own list, flag and count.
        /// </summary>
        private List<string> m_preliminaryfileNames;
        public bool preliminarySelect;
        public int preliminarySelectCount;

        #endregion

        #region プロパティ

        // メンバ変数
        public ImageFileInfo fileInfo { get { return m_fileInfo; } set { m_fileInfo = value; } }
        public funcPtrPercentage progressBarCallBack { get { return m_progressBarCallBack; } set { m_progressBarCallBack = value; } }

        /// <summary>
        /// objData is carried along unchanged; this class never reads or frees the address.
        /// </summary>
        public IntPtr objData { get; set; }
        public funcImageEditEndPtr imageEditEndCallBack { get { return m_imageEditEndCallBack; } set { m_imageEditEndCallBack = value; } }
        public ClassAdjustmentParameters clsAdjustmentParameters { get { return m_clsAdjustmentParameters; } set { m_clsAdjustmentParameters = value; } }
        public ClassAdjustmentParameters clsAutoAdjustmentParameters { get { return m_clsAutoAdjustmentParameters; } set { m_clsAutoAdjustmentParameters = value; } }
        public IntPtr cpInputImage { get { return m_cpInputImage; } set { m_cpInputImage = value; } }
        public stRECT rcInputImagePixel { get { return m_rcInputImagePixel; } set { m_rcInputImagePixel = value; } }
        public IntPtr cpLensInfo { get { return m_cpLensInfo; } set { m_cpLensInfo = value; } }
        public EmFilterMode filterMode { get { return m_filterMode; } set { m_filterMode = value; } }

        public E_SELF_ADJ pickerMode { get { return m_eType; } set { m_eType = value; } }
        public ushort pickerPositionX { get { return m_usPickerPositionX; } set { m_usPickerPositionX = value; } }
        public ushort pickerPositionY { get { return m_usPickerPositionY; } set { m_usPickerPositionY = value; } }

        public Object RevForm { get { return m_RevForm; } set { m_RevForm = value; } }

        /// <summary>
        /// Set by the caller to a buffer to write into; a copy made with Copy points at that same
        /// buffer.
        /// </summary>
        public IntPtr cpOutputImage { get { return m_cpOutputImage; } set { m_cpOutputImage = value; } }
        public Boolean bNeedToneCurveHistogramUpdate { get { return m_bNeedToneCurveHistogramUpdate; } set { m_bNeedToneCurveHistogramUpdate = value; } }
        public List<string> preliminaryfileNames { get => m_preliminaryfileNames; set => m_preliminaryfileNames = value; }
        #endregion

        public FuncImagePram()
        {
            m_fileInfo = null;
            m_progressBarCallBack = null;
            m_imageEditEndCallBack = null;
            m_clsAdjustmentParameters = null;
            m_clsAutoAdjustmentParameters = null;
            m_cpInputImage = IntPtr.Zero;
            m_rcInputImagePixel = new stRECT();
            m_rcInputImagePixel.left = 0;
            m_rcInputImagePixel.top = 0;
            m_rcInputImagePixel.right = 0;
            m_rcInputImagePixel.bottom = 0;
            m_cpLensInfo = IntPtr.Zero;
            m_filterMode = EmFilterMode.BlackAndWhit;
            m_eType = E_SELF_ADJ.INSP_AUTO_ADJUST_NATURAL;
            m_usPickerPositionX = 0;
            m_usPickerPositionY = 0;
            m_RevForm = null;
            m_cpOutputImage = IntPtr.Zero;
            m_bNeedToneCurveHistogramUpdate = false;
            // Stays null until assigned, so code reading preliminaryfileNames must allow for null.
            m_preliminaryfileNames = null;

        }
        // コピー
        public void Copy(FuncImagePram src)
        {
            // src must not be null; it is dereferenced here before anything else.
            if (null != src.clsAdjustmentParameters)
            {
                if (null == clsAdjustmentParameters)
                {
                    // With no parameters of its own yet, this object takes a clone, so later edits
                    // to src's parameters don't reach it.
                    clsAdjustmentParameters = src.clsAdjustmentParameters.clone();
                }
                else
                {
                    // The backing field is passed instead of the property because C# can't pass a
                    // property by ref.
                    src.clsAdjustmentParameters.copy(ref m_clsAdjustmentParameters);
                }
            }
            else
            {
                // A source without adjustment parameters leaves this object without them as well.
                clsAdjustmentParameters = null;
            }
            // The auto parameters are shared by reference, unlike clsAdjustmentParameters, so a
            // change made through either object is seen by both.
            clsAutoAdjustmentParameters = src.clsAutoAdjustmentParameters;
            // Pointers are copied as addresses, so both objects refer to the same unmanaged
            // memory; nothing in this class frees it.
            this.cpInputImage = src.cpInputImage;
            this.cpLensInfo = src.cpLensInfo;
            this.fileInfo = src.fileInfo;
            this.filterMode = src.filterMode;
            this.imageEditEndCallBack = src.imageEditEndCallBack;
            this.pickerMode = src.pickerMode;
            this.pickerPositionX = src.pickerPositionX;
            this.pickerPositionY = src.pickerPositionY;
            this.progressBarCallBack = src.progressBarCallBack;
            this.objData = src.objData;
            this.rcInputImagePixel = src.rcInputImagePixel;

            this.RevForm = src.RevForm;

            this.cpOutputImage = src.cpOutputImage;
            this.bNeedToneCurveHistogramUpdate = src.bNeedToneCurveHistogramUpdate;
        }
    }
}
