/*
 * Wraps one file opened for reading behind calls that return status codes. openRead opens a
 * read-only FileStream and records the file's creation time. seek and getPos use MMStream when it
 * is set and non-empty and otherwise the FileStream, while reads and writes always go to the
 * FileStream. Errors are logged and returned as EmReturn codes or flags instead of being thrown.
 * close releases whichever stream is in use and clears fs and JpegByteArray.
 */
using Dortanex.PhotoPro.Common;
using System;
using System.Diagnostics;
using System.IO;
using System.IO.MemoryMappedFiles;
namespace Dortanex.PhotoPro.Manager.FileIOManager
{    
    /// <summary>
    /// Fileアクセスクラス
    /// </summary>
    public class FileIOReadWrite
    {
        /// <summary>
        /// Create time of file.
        /// </summary>
        public DateTime FileCreateTime { get; private set; }
        public MemoryMappedFile MmFile { get; private set; } = null;
        /// <summary>
        /// When set and non-empty, this view takes over positioning from fs; when set at all,
        /// writeByteArray refuses to write.
        /// </summary>
        public MemoryMappedViewStream MMStream { get; private set; } = null;
        public FileStream fs;
        public BinaryReader br;
        public BinaryWriter bw;


        /// <summary>
        /// Move a file pointer.
        /// </summary>
        /// <param name="Offset">move amount</param>
        /// <param name="SeekOrigin">SeekOrigin</param>
        /// <returns></returns>
        public EmReturn seek(int Offset, SeekOrigin SeekOrigin)
        {
            // With neither stream open, the null fs access falls into the general catch and
            // returns FILE_ERROR. An exception of the program's own type passes its own ReturnCode
            // through.
            try
            {
                if (MMStream != null && MMStream.Length > 0)
                {
                    MMStream.Seek(Offset, SeekOrigin);
                }
                else
                {
                    fs.Seek(Offset, SeekOrigin);
                }
                return EmReturn.OK;
            }
            catch(DortanexPhotoProException ex)
            {
                DortanexPhotoProUtility.writeDebugLog(string.Format("{0}-{1}-{2}", GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.ToString()));
                return ex.ReturnCode;
            }
            catch (Exception ex1)
            {
                DortanexPhotoProUtility.writeDebugLog(string.Format("{0}-{1}-{2}", GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex1.ToString()));
                return EmReturn.FILE_ERROR;
            }
            finally { }
        }

        /// <summary>
        ///Get a file pointer.
        /// </summary>
        /// <param name="iResult"></param>
        /// <returns></returns>
        public long getPos(ref int iResult)
        {
            // On failure iResult is 1 and the returned position is 0, so callers must check
            // iResult rather than the value.
            long pos = 0;
            try
            {
                if (MMStream != null && MMStream.Length > 0)
                {
                    pos = MMStream.Position;
                }
                else
                {
                    pos = fs.Position;
                }
                iResult = 0;
            }
            catch (DortanexPhotoProException ex)
            {
                DortanexPhotoProUtility.writeDebugLog(string.Format("{0}-{1}-{2}", GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.ToString()));
                iResult = 1;
            }
            catch (Exception ex1)
            {
                DortanexPhotoProUtility.writeDebugLog(string.Format("{0}-{1}-{2}"
                    , GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex1.ToString()));
                iResult = 1;
            }
            finally { }
            return pos;
        }

        /// <summary>
        /// Write a file.
        /// </summary>
        /// <param name="byteValues"></param>
        /// <returns></returns>
        public EmReturn writeByteArray(byte[] byteValues)
        {
            // Any non-null MMStream marks the object read-only, and a null fs also leads to
            // FILE_ERROR. An empty array returns OK without touching the stream.
            try
            {
                //書込み前提
                bool isWrite = true;

                if (MMStream != null)
                {
                    //読込みのみ
                    isWrite = false;
                }

                if (fs != null && isWrite)
                {
                    if (byteValues.Length == 0) return EmReturn.OK;
                    fs.Write(byteValues, 0, byteValues.Length);
                }
                //読込み専用
                else
                {
                    Debug.WriteLine(string.Format("{0}-{1}-Readオンリー FILE AccessMode = {2}", GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, ""));
                    return EmReturn.FILE_ERROR;
                }
            }
            catch (ArgumentOutOfRangeException ex)
            {
                //1番目の引数オフセットが1番目の引数長以下の場合、あるいは2番目の引数オフセットと3番目の引数長の合計が1番目の引数長より大きい
                Debug.WriteLine(string.Format("{0}-{1}-ArgumentOutOfRangeException:{2}", GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.ToString()));
                // An out-of-range offset or count maps to PARAM_ERROR, separate from FILE_ERROR
                // for other I/O failures.
                return EmReturn.PARAM_ERROR;
            }
            catch (Exception ex1)
            {
                DortanexPhotoProUtility.writeDebugLog(string.Format("{0}-{1}-Exception:{2}", GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex1.ToString()));
                return EmReturn.FILE_ERROR;
            }
            finally { }
            return EmReturn.OK;

        }

        /// <summary>
        /// Read a file.
        /// </summary>
        /// <param name="byteValues">Byte array</param>
        /// <param name="iIndex">index</param>
        /// <param name="iCount">count</param>
        /// <returns></returns>
        public EmReturn readByteArray(ref byte[] byteValues, int iIndex, int iCount)
        {
            try
            {
                //読込み前提
                bool isRead = true;

                // Without MMStream, only a read that fills the whole buffer from index 0 is
                // allowed. A 16-byte array with iIndex 0 and iCount 16 is read, while iIndex 4 or
                // iCount 8 returns FILE_ERROR.
                if (MMStream == null && (byteValues.Length != iCount || iIndex != 0))
                {
                    isRead = false;
                }

                if (fs != null && isRead)
                {
                    int iRead = 0;
                    // FileStream.Read may return fewer bytes than asked, so the loop repeats until
                    // iCount bytes arrive. A return of 0 means end of file and gives FILE_ERROR
                    // with a partly filled buffer.
                    while (iRead < iCount)
                    {
                        int n = fs.Read(byteValues, iIndex + iRead, iCount - iRead);
                        if (n <= 0) return EmReturn.FILE_ERROR;
                        iRead += n;
                    }
                }
                else
                {
                    Debug.WriteLine(string.Format("{0}-{1}-Writeオンリー FILE AccessMode = {2}", GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, ""));
                    return EmReturn.FILE_ERROR;
                }
            }
            catch (ArgumentOutOfRangeException ex)
            {
                //1番目の引数オフセットが1番目の引数長以下の場合、あるいは2番目の引数オフセットと3番目の引数長の合計が1番目の引数長より大きい
                Debug.WriteLine(string.Format("{0}-{1}-ArgumentOutOfRangeException:{2}"
                        , GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.ToString()));
                return EmReturn.PARAM_ERROR;
            }
            catch (Exception ex1)
            {
                DortanexPhotoProUtility.writeDebugLog(string.Format("{0}-{1}-Exception:{2}", GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex1.ToString()));
                return EmReturn.FILE_ERROR;
            }
            finally { }
            return EmReturn.OK;

        }

        /// <summary>
        /// Close a file.
        /// </summary>
        /// <returns></returns>
        public EmReturn close()
        {
            try
            {
                // A mapped view is disposed and cleared; otherwise fs is closed. fs and
                // JpegByteArray are cleared in both cases, so a second close finds nothing open
                // and returns OK.
                if (MMStream != null)
                {
                    MMStream.Dispose();
                    MMStream.Close();
                    MMStream = null;
                }
                else if (fs != null)
                {
                    fs.Close();
                }

                fs = null;
                JpegByteArray = null;

            }
            catch (Exception ex1)
            {
                DortanexPhotoProUtility.writeDebugLog(string.Format("{0}-{1}-Exception:{2}", GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex1.ToString()));
                return EmReturn.FILE_ERROR;
            }
            finally { }
            return EmReturn.OK;
        }

        /// <summary>
        /// Open a file.
        /// </summary>
        /// <param name="filePath">File name</param>
        /// <returns></returns>
        public EmReturn openRead(string filePath)
        {
            try
            {
                // FileAccess.Read with no FileShare argument lets other readers open the file
                // while it is open here, but not writers.
                fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                // The creation time is set only after the stream opened; if opening throws, the
                // previous value stays.
                FileCreateTime = File.GetCreationTime(filePath);
            }
            catch (Exception ex1)
            {
                DortanexPhotoProUtility.writeDebugLog(string.Format("{0}-{1}-Exception:{2}", GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex1.ToString()));
                return EmReturn.FILE_ERROR;
            }
            finally { }
            return EmReturn.OK;
        }

        /// <summary>
        /// Get ByteArray of JPG image.
        /// </summary>
        public byte[] JpegByteArray { get; set; } = null;
    }
}
