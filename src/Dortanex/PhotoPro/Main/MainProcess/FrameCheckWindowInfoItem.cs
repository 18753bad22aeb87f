/*
 * Holds the per-window state of frame-check windows, plus a manager that keeps a fixed set of
 * three such records. Each record bundles a file name and file info, three adjustment parameter
 * sets (current, old and auto), the display image pointer and area, unmanaged metadata and
 * lens-profile pointers, an undo/redo object, a visibility flag and the window object. The
 * constructor creates the managed objects and zeroes the pointers; refresh frees the record's
 * lens, camera and unique-ID memory and empties its data; clear also resets visibility and the
 * window before refreshing. The display image pointer is dropped without being freed, while the
 * other three are freed with FreeHGlobal, so they must come from Marshal.AllocHGlobal.
 */
using System;
using System.Runtime.InteropServices;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using Dortanex.PhotoPro.Main.MainProcess;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    /// <summary>
    /// The three parameter sets and the undo/redo object survive refresh and clear; only the
    /// pointers, file data, display area and window state are reset.
    /// </summary>
    public class FrameCheckWindowInfoItem
    {
        // ファイル名称
        private string m_strFileName;
        // 画像ファイル管理情報
        private ImageFileInfo m_imageFileInfo;
        // 調整パラメータクラス
        private ClassAdjustmentParameters m_clsAdjustmentParameters;
        // 旧調整パラメータクラス
        private ClassAdjustmentParameters m_clsOldAdjustmentParameters;
        // Auto調整パラメータクラス
        private ClassAdjustmentParameters m_clsAutoAdjustmentParameters;
        // フレームチェック表示用イメージのデータアドレス
        private IntPtr m_cpInputImage;
        // フレームチェック表示用イメージの表示エリア
        private stRECT m_rcInputImagePixel;

        // レンズプロファイル情報検索の情報へのポインタ（独自）
        private IntPtr m_cpLensInfo;

        // Undo&Redo管理
        private UndoRedo m_undoRedo;

        // カメラ情報へのポインタ(メタデータ)
        private IntPtr m_cpCamFile;
        // 画像固有ID情報へのポインタ(メタデータ)
        private IntPtr m_cpImageUniqueID;

        // プロパティ
        // ファイル名称
        public string strFileName { get { return m_strFileName; } set { m_strFileName = value; } }
        // 画像ファイル管理情報
        public ImageFileInfo imageFileInfo { get { return m_imageFileInfo; } set { m_imageFileInfo = value; } }
        // 調整パラメータクラス
        public ClassAdjustmentParameters clsAdjustmentParameters { get { return m_clsAdjustmentParameters; } set { m_clsAdjustmentParameters = value; } }
        // 調整パラメータOLDクラス
        public ClassAdjustmentParameters clsOldAdjustmentParameters { get { return m_clsOldAdjustmentParameters; } set { m_clsOldAdjustmentParameters = value; } }
        // AUTO調整パラメータクラス
        public ClassAdjustmentParameters clsAutoAdjustmentParameters { get { return m_clsAutoAdjustmentParameters; } set { m_clsAutoAdjustmentParameters = value; } }
        // フレームチェック表示用イメージのデータアドレス
        public IntPtr cpInputImage { get { return m_cpInputImage; } set { m_cpInputImage = value; } }
        // フレームチェック表示用イメージの表示エリア
        public stRECT rcInputImagePixel { get { return m_rcInputImagePixel; } set { m_rcInputImagePixel = value; } }
        // カメラ情報へのポインタ(メタデータ)
        public IntPtr cpCamFile { get { return m_cpCamFile; } set { m_cpCamFile = value; } }
        // 画像固有ID情報へのポインタ(メタデータ)
        public IntPtr cpImageUniqueID { get { return m_cpImageUniqueID; } set { m_cpImageUniqueID = value; } }

        // プロパティ
        // レンズプロファイル情報検索の情報へのポインタ（独自）
        public IntPtr cpLensInfo { get { return m_cpLensInfo; } set { m_cpLensInfo = value; } }

        // Undo&Redo管理
        public UndoRedo undoRedo { get { return m_undoRedo; } set { m_undoRedo = value; } }



        /*************************************************/
        /* クラス名　 ：FrameCheckWindowInfoItem         */
        /* ファイル名 ：FrameCheckWindowInfoItem.cs      */
        /* 機能概要   ：フレームチェック画面用情報の格納 */
        /*            : クラスのインスタンス生成         */
        /* 特記事項   ：なし                             */
        /* 作成日     ：2021.07.10                       */
        /*************************************************/
        public FrameCheckWindowInfoItem()
        {
            // ファイル名称を初期化
            m_strFileName = null;
            // 画像ファイル管理情報を初期化
            m_imageFileInfo = null;
            // ウィンドウの可視／不可視を初期化
            m_blVisible = false;
            // フレームチェックウインドウのインスタンスを初期化
            m_FrameCheckWindowForm = null;
            // 調整パラメータクラスのインスタンス生成
            m_clsAdjustmentParameters = new ClassAdjustmentParameters();
            // 旧調整パラメータクラスのインスタンス生成
            m_clsOldAdjustmentParameters = new ClassAdjustmentParameters();
            // AUTO調整パラメータクラスのインスタンス生成
            m_clsAutoAdjustmentParameters = new ClassAdjustmentParameters();
            // フレームチェック表示用イメージのデータアドレスを初期化
            m_cpInputImage = IntPtr.Zero;
            // フレームチェック表示用イメージの表示エリアを初期化
            m_rcInputImagePixel = new stRECT();
            // All four edges at 0 mark an empty display area until an image area is assigned.
            m_rcInputImagePixel.left = 0;
            m_rcInputImagePixel.top = 0;
            m_rcInputImagePixel.right = 0;
            m_rcInputImagePixel.bottom = 0;
            // レンズプロファイル情報検索の情報へのポインタ（独自）を初期化
            m_cpLensInfo = IntPtr.Zero;

            // カメラ情報へのポインタ(メタデータ)を初期化
            m_cpCamFile = IntPtr.Zero;
            // 画像固有ID情報へのポインタ(メタデータ)を初期化
            m_cpImageUniqueID = IntPtr.Zero;
            // Undo&Redoを初期化
            m_undoRedo = new UndoRedo();
        }
        /*************************************************/
        /* クラス名　 ：FrameCheckWindowInfoItem         */
        /* ファイル名 ：FrameCheckWindowInfoItem.cs      */
        /* 機能概要   ：クリア                           */
        /* 引数       ：無し                             */
        /* 戻り値     ：なし                             */
        /* 特記事項   ：なし                             */
        /* 作成日     ：2021.07.10                       */
        /*************************************************/

        // クリア
        public void clearFrameCheckWindowInfoItem()
        {
            // Window state is reset here and not in refresh, so calling refresh alone keeps the
            // visibility flag and the window object.
            m_blVisible = false;
            m_FrameCheckWindowForm = null;

            // The data reset is delegated to refresh, so both paths release the same unmanaged
            // memory in the same way.
            refreshFrameCheckWindowInfoItem();
        }
        /*************************************************/
        /* クラス名　 ：FrameCheckWindowInfoItem         */
        /* ファイル名 ：FrameCheckWindowInfoItem.cs      */
        /* 機能概要   ：リフレッシュ                     */
        /* 引数       ：無し                             */
        /* 戻り値     ：なし                             */
        /* 特記事項   ：なし                             */
        /* 作成日     ：2021.07.10                       */
        /*************************************************/

        // リフレッシュ
        public void refreshFrameCheckWindowInfoItem()
        {
            // ファイル名称を初期化
            m_strFileName = null;
            // 画像ファイル管理情報を初期化
            m_imageFileInfo = null;
            // フレームチェック表示用イメージのデータアドレスを初期化
            if (IntPtr.Zero != m_cpInputImage)
            {
                //外部でメモリ確保していないかもしれないので、Free禁止
                m_cpInputImage = IntPtr.Zero;
            }

            // レンズプロファイル情報検索の情報へのポインタ（独自）を初期化
            if (IntPtr.Zero != m_cpLensInfo)
            {
                // FreeHGlobal is only valid for memory from AllocHGlobal; zeroing right after
                // means a second refresh finds IntPtr.Zero and skips the free instead of freeing
                // twice.
                Marshal.FreeHGlobal(m_cpLensInfo);
                m_cpLensInfo = IntPtr.Zero;
            }

            // カメラ情報へのポインタ(メタデータ)を初期化
            if (IntPtr.Zero != m_cpCamFile)
            {
                // Same free-then-zero step for the camera metadata pointer.
                Marshal.FreeHGlobal(m_cpCamFile);
                m_cpCamFile = IntPtr.Zero;
            }
            // 画像固有ID情報へのポインタ(メタデータ)を初期化
            if (IntPtr.Zero != m_cpImageUniqueID)
            {
                // Same for the image unique-ID pointer; the zero checks make refresh harmless on a
                // fresh or already refreshed record.
                Marshal.FreeHGlobal(m_cpImageUniqueID);
                m_cpImageUniqueID = IntPtr.Zero;
            }

            // 調整パラメータクラス
            if (null != m_clsAdjustmentParameters)
            {
                // The parameter objects are kept, but their pointer fields are zeroed so no
                // address survives a refresh; the null check covers a set having been replaced
                // with null through its setter.
                m_clsAdjustmentParameters.pCamfileData = IntPtr.Zero;
                m_clsAdjustmentParameters.pLensProfileData = IntPtr.Zero;
                m_clsAdjustmentParameters.pImageUniqueID = IntPtr.Zero;
            }
            // 調整パラメータクラス
            if (null != m_clsAutoAdjustmentParameters)
            {
                // Same pointer reset for the auto parameter set.
                m_clsAutoAdjustmentParameters.pCamfileData = IntPtr.Zero;
                m_clsAutoAdjustmentParameters.pLensProfileData = IntPtr.Zero;
                m_clsAutoAdjustmentParameters.pImageUniqueID = IntPtr.Zero;
            }
            // 調整パラメータOLDクラス
            if (null != m_clsOldAdjustmentParameters)
            {
                // Same for the old parameter set; the three blocks each write only their own
                // object's fields, so their order doesn't matter.
                m_clsOldAdjustmentParameters.pCamfileData = IntPtr.Zero;
                m_clsOldAdjustmentParameters.pLensProfileData = IntPtr.Zero;
                m_clsOldAdjustmentParameters.pImageUniqueID = IntPtr.Zero;
            }
            // フレームチェック表示用イメージの表示エリアを初期化
            m_rcInputImagePixel.left = 0;
            // The area goes back to the all-zero empty rectangle set in the constructor.
            m_rcInputImagePixel.top = 0;
            m_rcInputImagePixel.right = 0;
            m_rcInputImagePixel.bottom = 0;
            return;
        }
        /*************************************************/
        /* クラス名　 ：FrameCheckWindowInfoItem         */
        /* ファイル名 ：FrameCheckWindowInfoItem.cs      */
        /* 機能概要   ：ウィンドウの可視／不可視判定      */
        /* 引数       ：無し                             */
        /* 戻り値     ：なし                             */
        /* 特記事項   ：なし                             */
        /* 作成日     ：2021.07.10                       */
        /*************************************************/

        // ウィンドウの可視／不可視判定
        bool m_blVisible;
        /// <summary>
        /// A plain flag with no side effects: setting it neither shows nor hides a window, and
        /// clear sets it back to false.
        /// </summary>
        public bool blVisible { get { return m_blVisible; } set { m_blVisible = value; } }
        // フレームチェックウインドウのインスタンス
        private object m_FrameCheckWindowForm;
        /// <summary>
        /// Typed as object, so callers cast it back to whatever window type they stored; clear
        /// drops the reference but doesn't close or dispose the window.
        /// </summary>
        public object FrameCheckWindowForm { get { return m_FrameCheckWindowForm; } set { m_FrameCheckWindowForm = value; } }
    }

    /****************************************************************/
    /* クラス名　 ：FrameCheckWindowInfoManagement                  */
    /* ファイル名 ：FrameCheckWindowInfoItem.cs                     */
    /* 機能概要   ：フレームチェック画面用情報の格納＆クラスの          */
    /*            ：インスタンス生成（フレームチェック画面複数起動時）*/
    /* 特記事項   ： ウィンドウ3つ起動で作成                         */
    /* 作成日     ：2021.07.10                                      */
    /****************************************************************/
    public class FrameCheckWindowInfoManagement
    {
        // 可能ウィンドウ数
        const int FRAMECHECKWINDOWLIMIT = 3;
        // 最終アクティブウィンドウ番号
        private int m_lastActiveWindowNo;
        // 各フレームチェック画面用情報
        private FrameCheckWindowInfoItem[] m_frameCheckWindowInfoItemArray = new FrameCheckWindowInfoItem[FRAMECHECKWINDOWLIMIT];

        /********************************************************************/
        /* クラス名　 ：FrameCheckWindowInfoManagement                      */
        /* ファイル名 ：FrameCheckWindowInfoItem.cs                         */
        /* 機能概要   ：フレームチェック画面用情報の格納                      */
        /*            ：クラスのインスタンス生成                             */
        /*              （フレームチェック画面複数起動時）                    */
        /* 特記事項   ：ウィンドウ3つ起動で作成                              */
        /*              コンストラクタでインスタンス生成                     */
        /* 作成日     ：2021.07.10                                          */
        /********************************************************************/

        public FrameCheckWindowInfoManagement()
        {
            // フレームチェック画面用情報（ウィンドウ3つ分）
            //        ・クラスのインスタンス生成
            for (int i = 0; i < FRAMECHECKWINDOWLIMIT; i++)
            {
                // フレームチェック画面用情報のインスタンス生成
                m_frameCheckWindowInfoItemArray[i] = new FrameCheckWindowInfoItem();
                // フレームチェック画面用情報の調整パラメータのインスタンス生成
                m_frameCheckWindowInfoItemArray[i].clsAdjustmentParameters = new ClassAdjustmentParameters();
            }
        }

        /********************************************************************/
        /* クラス名　 ：FrameCheckWindowInfoManagement                      */
        /* ファイル名 ：FrameCheckWindowInfoItem.cs                         */
        /* 機能概要   ：フレームチェック画面用情報の格納                   */
        /*            ：クラスのインスタンス生成                            */
        /*              （フレームチェック画面複数起動時）                  */
        /* 特記事項   ：ウィンドウ3つ起動で作成                             */
        /*              コンストラクタでインスタンス生成                    */
        /* 作成日     ：2021.07.10                                          */
        /********************************************************************/
        public FrameCheckWindowInfoItem[] frameCheckWindowInfoItemArray
        {
            // The setter can replace the whole array with one of any length, after which its size
            // may differ from reviewwindowlimit.
            get { return m_frameCheckWindowInfoItemArray; }
            set { m_frameCheckWindowInfoItemArray = value; }
        }

        /********************************************************************/
        /* クラス名　 ：FrameCheckWindowInfoManagement                      */
        /* ファイル名 ：FrameCheckWindowInfoItem.cs                         */
        /* 機能概要   ：最終アクティブウィンドウ番号                         */
        /* 引数       ：無し                                                */
        /* 戻り値　   ：最終アクティブウィンドウ番号                          */
        /* 特記事項   ：なし                                                */
        /* 作成日     ：2021.07.10                                          */
        /********************************************************************/

        // 最終アクティブウィンドウ番号
        public int lastActiveWindowNo
        {
            // Not range-checked against the array: any int is accepted, and it is 0 until first
            // set.
            get { return m_lastActiveWindowNo; }
            set { m_lastActiveWindowNo = value; }
        }
        /********************************************************************/
        /* クラス名　 ：FrameCheckWindowInfoManagement                      */
        /* ファイル名 ：FrameCheckWindowInfoItem.cs                         */
        /* 機能概要   ：フレームチェック画面数の取得                        */
        /* 引数       ：無し                                                */
        /* 戻り値     ：フレームチェック画面数                               */
        /* 特記事項   ：なし                                                */
        /* 作成日     ：2021.07.10                                          */
        /********************************************************************/

        // フレームチェック画面数の取得
        public int reviewwindowlimit
        {
            // Always returns the constant 3, even after frameCheckWindowInfoItemArray has been
            // replaced with an array of another length.
            get { return FRAMECHECKWINDOWLIMIT; }
        }
    }
}
