/*
 * Holds the state behind one review window: the image file name and info, the window object and
 * its visibility, current, old and auto adjustment parameter sets, unmanaged pointers for the
 * input image, lens info, camera file data and image unique ID, the input pixel rectangle, and an
 * undo/redo history. The constructor zeroes every pointer and creates new parameter sets and a new
 * history. refreshReviewWindowInfoItem releases the lens, camera file and unique ID blocks with
 * Marshal.FreeHGlobal and resets the file data; clearReviewWindowInfoItem also hides and detaches
 * the window before doing the same.
 */
using System;
using System.Runtime.InteropServices;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using Dortanex.PhotoPro.Manager.FileIOManager;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    public class ReviewWindowInfoItem
    {
        /// <summary>
        /// 画像ファイル名
        /// </summary>
        private string m_strFileName;

        /// <summary>
        /// 画像ファイル情報
        /// </summary>
        private ImageFileInfo m_imageFileInfo;

        /// <summary>
        /// ReviewWindow
        /// </summary>
        private object m_ReviewWindowForm;

        /// <summary>
        /// 調整パラメータ
        /// </summary>
        private ClassAdjustmentParameters m_clsAdjustmentParameters;

        /// <summary>
        /// 調整パラメータ
        /// </summary>
        private ClassAdjustmentParameters m_clsOldAdjustmentParameters;

        /// <summary>
        /// 自動現像パラメータ
        /// </summary>
        private ClassAdjustmentParameters m_clsAutoAdjustmentParameters;

        /// <summary>
        /// 使用中の入力画像配列
        /// </summary>
        private IntPtr m_cpInputImage;

        /// <summary>
        /// 使用中の入力画像情報
        /// </summary>
        private stRECT m_rcInputImagePixel;

        /// <summary>
        /// 使用中のレンズ情報
        /// </summary>
        private IntPtr m_cpLensInfo;

       
        /// <summary>
        /// The constructor creates this history, and neither clear nor refresh touches it, so its
        /// entries remain across a refresh unless ClearHistoy is called or a new UndoRedo is
        /// assigned.
        /// </summary>
        private UndoRedo m_undoRedo;

        /// <summary>
        /// 使用中のカメラファイル情報
        /// </summary>
        private IntPtr m_cpCamFile;

        /// <summary>
        /// 使用中の原版特定情報
        /// </summary>
        private IntPtr m_cpImageUniqueID;

        /// <summary>
        /// コンストラクター
        /// </summary>
        public ReviewWindowInfoItem()
        {
            // Pointers start as IntPtr.Zero because refreshReviewWindowInfoItem treats zero as
            // nothing to free, so refreshing a fresh item frees nothing.
            m_strFileName = null;
            m_imageFileInfo = null;
            m_blVisible = false;
            m_ReviewWindowForm = null;
            m_clsAdjustmentParameters = new ClassAdjustmentParameters();
            m_clsOldAdjustmentParameters = new ClassAdjustmentParameters();
            m_clsAutoAdjustmentParameters = new ClassAdjustmentParameters();
            m_cpInputImage = IntPtr.Zero;
            m_rcInputImagePixel = new stRECT();
            m_rcInputImagePixel.left = 0;
            m_rcInputImagePixel.top = 0;
            m_rcInputImagePixel.right = 0;
            m_rcInputImagePixel.bottom = 0;
            m_cpLensInfo = IntPtr.Zero;
            m_cpCamFile = IntPtr.Zero;
            m_cpImageUniqueID = IntPtr.Zero;
            m_undoRedo = new UndoRedo();
        }

        /// <summary>
        /// 画像ファイル名取得・設定処理
        /// </summary>
        public string strFileName
        {
            get
            {
                return m_strFileName;
            }

            set {
                m_strFileName = value;
            }
        }

        /// <summary>
        /// 画像ファイル情報取得・設定処理
        /// </summary>
        public ImageFileInfo imageFileInfo
        {
            get
            {
                return m_imageFileInfo;
            }

            set {
                m_imageFileInfo = value;
            }
        }

        /// <summary>
        /// 調整パラメータ取得処理
        /// </summary>
        public ClassAdjustmentParameters clsAdjustmentParameters
        {
            get
            {
                return m_clsAdjustmentParameters;
            }

            // Null may be assigned; refreshReviewWindowInfoItem checks each parameter set for null
            // before touching it.
            set {
                m_clsAdjustmentParameters = value;
            }
        }

        public ClassAdjustmentParameters clsOldAdjustmentParameters
        {
            get
            {
                return m_clsOldAdjustmentParameters;
            }

            set
            {
                m_clsOldAdjustmentParameters = value;
            }
        }

        /// <summary>
        /// 自動現像パラメータ取得処理
        /// </summary>
        public ClassAdjustmentParameters clsAutoAdjustmentParameters
        {
            get
            {
                return m_clsAutoAdjustmentParameters;
            }

            set {
                m_clsAutoAdjustmentParameters = value;
            }
        }

        /// <summary>
        /// ReviewWindow表示状態
        /// </summary>
        private bool m_blVisible;

        /// <summary>
        /// ReviewWindow表示状態
        /// </summary>
        public bool blVisible
        {
            get
            {
                return m_blVisible;
            }

            set
            {
                m_blVisible = value;
            }
        }

        /// <summary>
        /// ReviewWindow
        /// </summary>
        public object ReviewWindowForm
        {
            get
            {
                return m_ReviewWindowForm;
            }

            set
            {
                m_ReviewWindowForm = value;
            }
        }

        /// <summary>
        /// 使用中の入力画像配列取得・設定処理
        /// </summary>
        public IntPtr cpInputImage
        {
            get
            {
                return m_cpInputImage;
            }

            // Only the address is stored; refreshReviewWindowInfoItem zeroes this field without a
            // free call, so this item does not release the input image buffer.
            set
            {
                m_cpInputImage = value;
            }
        }

        /// <summary>
        /// 使用中の入力画像情報取得・設定処理
        /// </summary>
        public stRECT rcInputImagePixel
        {
            get
            {
                return m_rcInputImagePixel;
            }

            set
            {
                m_rcInputImagePixel = value;
            }
        }

        /// <summary>
        /// 使用中のレンズ情報取得・設定処理
        /// </summary>
        public IntPtr cpLensInfo
        {
            get
            {
                return m_cpLensInfo;
            }

            // Only the address is stored. refreshReviewWindowInfoItem later passes a non-zero
            // value to Marshal.FreeHGlobal, so the value must be zero or a block from
            // Marshal.AllocHGlobal; assigning over a non-zero value does not free the earlier
            // block.
            set
            {
                m_cpLensInfo = value;
            }
        }



        public UndoRedo undoRedo
        {
            get
            {
                return m_undoRedo;
            }

            set {
                m_undoRedo = value;
            }
        }

        /// <summary>
        /// 使用中のカメラファイル情報取得・設定処理
        /// </summary>
        public IntPtr cpCamFile
        {
            get
            {
                return m_cpCamFile;
            }

            // Same rule as cpLensInfo: zero or an AllocHGlobal block, which
            // refreshReviewWindowInfoItem frees.
            set
            {
                m_cpCamFile = value;
            }
        }

        /// <summary>
        /// 使用中の原版特定情報
        /// </summary>
        public IntPtr cpImageUniqueID
        {
            get
            {
                return this.m_cpImageUniqueID;
            }
            // Same rule as cpLensInfo: refreshReviewWindowInfoItem frees a non-zero value with
            // Marshal.FreeHGlobal.
            set
            {
                this.m_cpImageUniqueID = value;
            }
        }

        /// <summary>
        /// 開始出力窓情報の初期化処理
        /// </summary>
        public void clearReviewWindowInfoItem()
        {
            // Only this method clears the window reference and visibility; calling
            // refreshReviewWindowInfoItem alone leaves both as they were.
            m_blVisible = false;
            m_ReviewWindowForm = null;

            refreshReviewWindowInfoItem();
        }

        /// <summary>
        /// 開始出力窓情報の初期化処理
        /// </summary>
        public void refreshReviewWindowInfoItem()
        {
            // File name and info return to null, as in the constructor.
            m_strFileName = null;
            m_imageFileInfo = null;
            // The input image address is dropped without a free call.
            if (IntPtr.Zero != m_cpInputImage)
            {
                m_cpInputImage = IntPtr.Zero;
            }
            // Each block is freed and its field zeroed in the same branch, so a second refresh
            // finds zero and does not free the same block twice.
            if (IntPtr.Zero != m_cpLensInfo)
            {
                Marshal.FreeHGlobal(m_cpLensInfo);
                m_cpLensInfo = IntPtr.Zero;
            }
            if (IntPtr.Zero != m_cpCamFile)
            {
                Marshal.FreeHGlobal(m_cpCamFile);
                m_cpCamFile = IntPtr.Zero;
            }
            if(IntPtr.Zero != m_cpImageUniqueID)
            {
                Marshal.FreeHGlobal(m_cpImageUniqueID);
                m_cpImageUniqueID = IntPtr.Zero;
            }

            // The parameter sets have their own camera file, lens profile and unique ID pointer
            // fields; these are set to zero here but not freed.
            if (clsAdjustmentParameters != null)
            {
                clsAdjustmentParameters.pCamfileData = IntPtr.Zero;
                clsAdjustmentParameters.pLensProfileData = IntPtr.Zero;
                clsAdjustmentParameters.pImageUniqueID = IntPtr.Zero;
            }

            if (clsAutoAdjustmentParameters != null)
            {
                clsAutoAdjustmentParameters.pCamfileData = IntPtr.Zero;
                clsAutoAdjustmentParameters.pLensProfileData = IntPtr.Zero;
                clsAutoAdjustmentParameters.pImageUniqueID = IntPtr.Zero;
            }

            if (clsOldAdjustmentParameters != null)
            {
                clsOldAdjustmentParameters.pCamfileData = IntPtr.Zero;
                clsOldAdjustmentParameters.pLensProfileData = IntPtr.Zero;
                clsOldAdjustmentParameters.pImageUniqueID = IntPtr.Zero;
            }

            // The rectangle ends all zero, the same state the constructor sets.
            m_rcInputImagePixel.left = 0;
            m_rcInputImagePixel.top = 0;
            m_rcInputImagePixel.right = 0;
            m_rcInputImagePixel.bottom = 0;
        }
    }
}
