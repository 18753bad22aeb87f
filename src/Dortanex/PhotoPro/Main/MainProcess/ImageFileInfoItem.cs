/*
 * Pairs an image file's management info with two SkiaSharp images, a thumbnail and a print
 * preview, all of which start as null. It only holds references: nothing here loads, creates or
 * disposes the images.
 */
using Dortanex.PhotoPro.Manager.FileIOManager;
using SkiaSharp;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    public class ImageFileInfoItem
    {
        public ImageFileInfo imageFileInfo { get { return m_imageFileInfo; } set { m_imageFileInfo = value; } }
        /// <summary>
        /// SKImage is disposable, and replacing one through these setters doesn't dispose the
        /// previous image, so whoever created it must dispose it.
        /// </summary>
        public SKImage imageThumb { get { return m_imageThumb; } set { m_imageThumb = value; } }
        public SKImage imagePrintPreview { get { return m_imagePrintPreview; } set { m_imagePrintPreview = value; } }

        private ImageFileInfo m_imageFileInfo;
        private SKImage m_imageThumb;
        private SKImage m_imagePrintPreview;

        /*************************************************/
        /* クラス名　 ：ImageFileInfoItem                */
        /* ファイル名 ：ImageFileInfoItem.cs             */
        /* 機能概要   ：画像ファイル情報の格納            */
        /*            ：クラスのインスタンス生成          */
        /*            ：「画像ファイル管理情報」          */
        /*            ：「サムネイル表示用イメージ」      */
        /*            ：「印影表示用イメージ」            */
        /* 作成日     ：2021.07.10                       */
        /*************************************************/
        public ImageFileInfoItem()
        {
            m_imageFileInfo = null;
            m_imageThumb = null;
            m_imagePrintPreview = null;
            return;
        }
    }
}
