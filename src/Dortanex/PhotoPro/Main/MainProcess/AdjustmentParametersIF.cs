using System;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    /// <summary>
    /// sppライブラリクラスへの引数クラス
    /// </summary>
    public class AdjustmentParametersIF
    {
        /// <summary>
        /// イメージファイル情報クラス
        /// </summary>
        private ImageFileInfo m_cFileInfo;
        /// <summary>
        /// 絵作りセクション（Color）
        /// </summary>
        /// <remarks>
        /// E_SPPA_SELECT_SECTION ではなく、E_SPPA_SELECT_GROUP を利用する。
        /// </remarks>
        private E_SPPA_SELECT_GROUP m_eColorSec = E_SPPA_SELECT_GROUP.Section1;
        /// <summary>
        /// 絵作りセクション（Mono）
        /// </summary>
        /// <remarks>
        /// E_SPPA_SELECT_SECTION ではなく、E_SPPA_SELECT_GROUP を利用する。
        /// </remarks>
        private E_SPPA_SELECT_GROUP m_eMonoSec = E_SPPA_SELECT_GROUP.Section1;
        /// <summary>
        /// Destructor フラグ
        /// </summary>
        private bool disposed;

        /// <summary>
        /// イメージファイル情報クラス
        /// </summary>
        public ImageFileInfo cFileInfo
        {
            get { return m_cFileInfo; }
            set { m_cFileInfo = value; }
        }

        /// <summary>
        /// 絵作りセクション（Color）
        /// </summary>
        /// <remarks>
        /// E_SPPA_SELECT_SECTION ではなく、E_SPPA_SELECT_GROUP を利用する。
        /// </remarks>
        public E_SPPA_SELECT_GROUP eColorSec
        {
            get { return m_eColorSec; }
            set { m_eColorSec = value; }
        }

        /// <summary>
        /// 絵作りセクション（Mono）
        /// </summary>
        /// <remarks>
        /// E_SPPA_SELECT_SECTION ではなく、E_SPPA_SELECT_GROUP を利用する。
        /// </remarks>
        public E_SPPA_SELECT_GROUP eMonoSec
        {
            get { return m_eMonoSec; }
            set { m_eMonoSec = value; }
        }

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="clsImageFileInfo">画像情報</param>
        public AdjustmentParametersIF(ImageFileInfo clsImageFileInfo)
        {
            // Null is accepted. setSppSection then always falls back to Section1.
            m_cFileInfo = clsImageFileInfo;
            disposed = false;
        }

        /// <summary>
        /// デストラクタ。
        /// </summary>
        ~AdjustmentParametersIF()
        {
            Dispose(false);
        }

        /// <summary>
        /// リソースの破棄
        /// </summary>
        /// <remarks>
        /// マネージ、アンマネージのどちらのリソースも破棄する場合にこのメソッドを使用する。
        /// ユーザーが明示的にリソースの破棄を行う必要があるときにコールする。
        /// </remarks>
        public void Dispose()
        {
            // Suppressing first means the finalizer never runs after an explicit Dispose, even if
            // Dispose(true) throws.
            GC.SuppressFinalize(this);
            Dispose(true);
        }

        /// <summary>
        /// リソースの破棄
        /// </summary>
        /// <param name="disposing">
        ///     アンマネージリソースだけを解放する場合は false を設定。
        ///     マネージ、アンマネージリソースの両方を解放する場合は true を設定。
        /// </param>
        private void Dispose(bool disposing)
        {
            //すでにdisposeされているかを調べる
            if (disposed)
                return;
            // Only the flag changes; nothing is released. Repeated calls return early, so Dispose
            // can be called more than once.
            disposed = true;
        }

        /// <summary>
        /// 絵作りセクションを設定する
        /// </summary>
        /// <param name="eSection">
        /// 絵作りセクションを変更する場合指定
        ///  初期化
        /// </param>
        public void setSppSection(E_SPPA_SELECT_GROUP eSection)
        {
            // SPP_9.16対応
            if (cFileInfo != null
                && (262144u <= cFileInfo.version ||
                    cFileInfo.FileType == EmFileType.EMFILETYPE_RAW ||
                    cFileInfo.FileType == EmFileType.EMFILETYPE_JPEG_RAW ||
                    cFileInfo.FileType == EmFileType.EMFILETYPE_VIRTUAL_COPY_RAW
                    ))
            {
                // Section0 means "no explicit choice": color and mono each restore their own
                // last-used section from MainProcess, and the two may differ.
                if (eSection == E_SPPA_SELECT_GROUP.Section0)
                {
                    MainProcess mainpro = MainProcess.getInstance();
                    eColorSec = mainpro.getSppaLastSection(cFileInfo, EProcessMode.eProcessModeColor);
                    eMonoSec = mainpro.getSppaLastSection(cFileInfo, EProcessMode.eProcessModeMono);
                }
                else
                {
                    //要求されたセクションにする
                    eColorSec = eSection;
                    // An explicit request applies the same section to both modes.
                    eMonoSec = eSection;
                }
            }
            else
            {
                // Reached when cFileInfo is null, or when the version is below 262144 and the file
                // type is not one of the RAW types listed. The requested section is then ignored
                // and both modes use Section1.
                eColorSec = E_SPPA_SELECT_GROUP.Section1;
                eMonoSec = E_SPPA_SELECT_GROUP.Section1;
            }
        }
    }
}
