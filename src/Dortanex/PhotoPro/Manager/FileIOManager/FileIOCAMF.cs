/*
 * Defines a class with no fields or logic, only a constructor that does nothing.
 */
namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    public class FileIOCAMF
    {
        /**
         * コンストラクタ
         */
        public FileIOCAMF()
        {
        }
    }
}
