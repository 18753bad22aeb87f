namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    public class FileIOComDefine
    {
        public delegate int GetRequestImageHandler(ImageFileInfo imageFileInfo, ushort imageWidth, ushort imageHeight);
    }
}
