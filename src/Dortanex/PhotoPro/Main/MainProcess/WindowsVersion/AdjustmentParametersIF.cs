/*
 * Keeps one image file's info together with two SPP-A section choices, one for color mode and one
 * for mono mode. Both choices start at SPPA_MIDDLE and change only through their setters or
 * setSppSection. setSppSection picks the values from the file info's version and file type. For
 * qualifying files it can either apply the requested section to both modes or fetch each mode's
 * stored section from the MainProcess singleton. Dispose and the finalizer share one guarded
 * Dispose(bool), which only records that disposal happened.
 */
using System;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    public class AdjustmentParametersIF
    {
        #region //--フィールド
        /// <summary>
        /// Set by Dispose(bool) and checked there, so a second Dispose call returns at once.
        /// </summary>
        bool disposed = false;

        /// <summary>
        /// May be null; setSppSection then falls back to SPPA_MIDDLE for both modes instead of
        /// reading version or FileType.
        /// </summary>
        ImageFileInfo m_cFileInfo;

        #endregion //フィールド

        #region //--プロパティ

        /// <summary>
        /// イメージファイル情報クラスプロパティ
        /// </summary>
        public ImageFileInfo cFileInfo
        {
            get { return m_cFileInfo; }
            set { m_cFileInfo = value; }
        }

        /// <summary>
        /// Stays SPPA_MIDDLE until setSppSection or the setter changes it; eMonoSec below follows
        /// the same rule.
        /// </summary>
        E_SPPA_SELECT_GROUP m_eColorSec = E_SPPA_SELECT_GROUP.SPPA_MIDDLE;
        public E_SPPA_SELECT_GROUP eColorSec
        {
            get { return m_eColorSec; }
            set { m_eColorSec = value; }
        }
        E_SPPA_SELECT_GROUP m_eMonoSec = E_SPPA_SELECT_GROUP.SPPA_MIDDLE;
        public E_SPPA_SELECT_GROUP eMonoSec
        {
            get { return m_eMonoSec; }
            set { m_eMonoSec = value; }
        }

        /// <summary>
        /// SPP-A適用区分をセットする。
        /// </summary>
        /// <param name="eSection"></param>
        public void setSppSection(E_SPPA_SELECT_GROUP eSection)
        {
            // ３では全て中にしていたが、４ではSPPAに保持された値をそれぞれ設定するようにした。
            if (cFileInfo != null)
            {
                // Any one of four conditions qualifies: a version value at or above 0x00040000u,
                // or one of the three DIRECT_TIFF file types, whatever its version.
                if ((0x00040000u <= cFileInfo.version)
                    || (cFileInfo.FileType == EmFileType.DIRECT_TIFF_LINEAR)
                    || (cFileInfo.FileType == EmFileType.DIRECT_TIFF_NONLINEAR_WB)
                    || (cFileInfo.FileType == EmFileType.DIRECT_TIFF_NONLINEAR_NON_WB))
                {
                    // SPPA_NONE is not applied as a section; it means "use what is stored", so
                    // color and mono can end up with different sections, each looked up by its own
                    // EProcessMode.
                    if (eSection == E_SPPA_SELECT_GROUP.SPPA_NONE)
                    {
                        MainProcess mp = MainProcess.getInstance();
                        eColorSec = mp.getSppaLastSection(cFileInfo, EProcessMode.SPP_MODE_COLOR);
                        eMonoSec = mp.getSppaLastSection(cFileInfo, EProcessMode.SPP_MODE_MONO);
                    }
                    else
                    {
                        eColorSec = eSection;
                        eMonoSec = eSection;
                    }
                }
                else
                {
                    // Files that don't qualify get SPPA_MIDDLE in both modes whatever eSection was
                    // passed, SPPA_NONE included.
                    eColorSec = E_SPPA_SELECT_GROUP.SPPA_MIDDLE;
                    eMonoSec = E_SPPA_SELECT_GROUP.SPPA_MIDDLE;
                }
            }
            else
            {
                eColorSec = E_SPPA_SELECT_GROUP.SPPA_MIDDLE;
                eMonoSec = E_SPPA_SELECT_GROUP.SPPA_MIDDLE;
            }
        }

        #endregion //プロパティ

        #region //--コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="clsImageFileInfo">イメージファイル情報クラスプロパティ</param>
        public AdjustmentParametersIF(ImageFileInfo clsImageFileInfo)
        {
            m_cFileInfo = clsImageFileInfo;
            disposed = false;
        }

        #endregion //コンストラクタ

        #region //--デストラクタ

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~AdjustmentParametersIF()
        {
            // Passes false because the finalizer runs on the GC thread, where other managed
            // objects may already be finalized.
            this.Dispose(false);
        }

        #endregion //デストラクタ

        /// <summary>
        /// 破棄
        /// </summary>

        public void Dispose()
        {
            // Suppressing finalization first means the finalizer won't later call Dispose(false)
            // on an object already disposed.
            GC.SuppressFinalize(this);
            this.Dispose(true);
        }

        /// <summary>
        /// 破棄
        /// </summary>
        /// <param name="disposing"></param>
        private void Dispose(bool disposing)
        {
            // Makes repeated calls harmless: only the first call reaches the flag assignment.
            if (this.disposed)
            {
                return;
            }

            disposed = true;
        }
    }
}
