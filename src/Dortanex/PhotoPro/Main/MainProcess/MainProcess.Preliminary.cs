/*
 * Keeps a disk cache of pre-developed raw images under m_tmpPath, each file named by the hash code
 * of its source path. Cached paths are tracked in nine queues: tiers 1, 2 and 3 for each of three
 * directory generations (current, _2, _3). preliminary reshuffles the queues for a new file list
 * and starts preliminaryThread on a task. For each supported file, that thread either re-registers
 * an existing cache entry or frees space through preliminaryDelete and then runs
 * funcImagePreliminary. Eviction takes the oldest generation first and uses .DEL marker files with
 * a two-second wait, so an entry whose marker is removed meanwhile is kept.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.InteropServices;
using System.IO;
using System.Threading;
using System.Linq;
using SkiaSharp;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Common;
using System.Threading.Tasks;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    public partial class MainProcess
    {
        /// <summary>
        /// Entry point that returns right away; the developing itself runs on a task. selectCount
        /// bounds how many leading files keep the select flag, and iLimit becomes the cache size
        /// limit in GB that preliminaryDelete compares against.
        /// </summary>
        public void preliminary(List<string> fileNames, int iLimit, bool select, int selectCount)
        {
            try
            {
                // While an image is being opened, nothing is queued or started.
                if (m_isOpen)
                {
                    Console.WriteLine("★★★★★★★★★★★ これから開くから事前は再開できない");
                    return;
                }

                // The limit is stored even when the list is empty, so a later eviction pass uses
                // the newest value.
                this.m_limit = iLimit;
                if ( fileNames.Count == 0 )
                {
                    return;
                }
                // Passing the whole list as adds makes preliminaryDataAdd reshuffle the queues for
                // this batch rather than register one file. The first name only matters for the
                // directory-change test.
                preliminaryDataAdd(fileNames[0], select, fileNames);
                Console.WriteLine("---------------------------- start preliminary  ---[" + select.ToString() + "]----: " + fileNames.Count.ToString());

                FuncImagePram param = new FuncImagePram();
                param.preliminaryfileNames = fileNames;
                param.preliminarySelect = select;
                param.preliminarySelectCount = selectCount;

                // The task's result is never awaited; preliminaryThread catches its own exceptions
                // and always returns 0.
                Task<int> t = new Task<int>(o => preliminaryThread((FuncImagePram)o), param);
                t.Start();
            }
            catch (Exception e)
            {
                Console.WriteLine("---------------------------- Exception preliminary : " + e.Message);
            }
        }
        /// <summary>
        /// Appends every item of _a to the tail of _b in FIFO order, leaving _a empty. Items
        /// already in _b stay ahead of the moved ones.
        /// </summary>
        private void preliminaryDataMoveQueue(Queue _a, Queue _b)
        {
            while ( true)
            {
                if (_a.Count == 0)
                {
                    break;
                }
                _b.Enqueue(_a.Dequeue());
            }
            return;
        }

        /// <summary>
        /// If key is present, adds one copy of key to the tail of _b and rebuilds _a without every
        /// copy of key, keeping the order of the rest. Example: _a = [x, k, y, k] gives _a = [x, y]
        /// and one k appended to _b. If key is absent, neither queue changes. Every item must be a
        /// string, or the foreach cast throws.
        /// </summary>
        private void preliminaryDataMoveQueueItem(Queue _a, Queue _b, string key )
        {
            if (_a.Contains(key))
            {
                _b.Enqueue(key);
                object[] o = _a.ToArray();
                _a.Clear();
                foreach (string item in o)
                {
                    if (!item.Equals(key))
                    {
                        _a.Enqueue(item);
                    }
                }
            }

            return;
        }

        /// <summary>
        /// Same rebuild as preliminaryDataMoveQueueItem, but the removed copies are dropped instead
        /// of moved.
        /// </summary>
        private void preliminaryDataDeleteQueueItem( Queue _a, string key )
        {
            if (_a.Contains(key))
            {
                object[] o = _a.ToArray();
                _a.Clear();
                foreach (string item in o)
                {
                    if (!item.Equals(key))
                    {
                        _a.Enqueue(item);
                    }
                }
            }

            return;
        }

        /// <summary>
        /// Updates the nine queues under all nine SyncRoot locks, taken in one fixed order so the
        /// whole reshuffle is seen as one step. There are three cases. If the directory changed,
        /// each tier ages one generation (x_2 into x_3, then x into x_2) before fileName is
        /// registered. If the directory did not change and adds is given, only batch reconciliation
        /// happens. Otherwise fileName alone is registered according to select.
        /// </summary>
        private void preliminaryDataAdd(String fileName, bool select, List<string> adds)
        {
            lock (preliminaryDataQueue1.SyncRoot)
            lock (preliminaryDataQueue1_2.SyncRoot)
            lock (preliminaryDataQueue1_3.SyncRoot)
            lock (preliminaryDataQueue2.SyncRoot)
            lock (preliminaryDataQueue2_2.SyncRoot)
            lock (preliminaryDataQueue2_3.SyncRoot)
            lock (preliminaryDataQueue3.SyncRoot)
            lock (preliminaryDataQueue3_2.SyncRoot)
            lock (preliminaryDataQueue3_3.SyncRoot)
            {
            // preliminaryDirAdd is only written at the bottom, which the adds branch never
            // reaches. So while it is still empty, a call with a list only reconciles, and the
            // first per-file call from the thread sets the directory.
            if ((!preliminaryDirAdd.Equals("")) && (!Path.GetDirectoryName(fileName).Equals(preliminaryDirAdd)))
            {
                // The _2 queues must be drained into _3 before the current queues are drained into
                // _2. The other order would push current entries straight through to _3.
                preliminaryDataMoveQueue(preliminaryDataQueue1_2, preliminaryDataQueue1_3);
                preliminaryDataMoveQueue(preliminaryDataQueue1, preliminaryDataQueue1_2);
                preliminaryDataMoveQueue(preliminaryDataQueue2_2, preliminaryDataQueue2_3);
                preliminaryDataMoveQueue(preliminaryDataQueue2, preliminaryDataQueue2_2);
                preliminaryDataMoveQueue(preliminaryDataQueue3_2, preliminaryDataQueue3_3);
                preliminaryDataMoveQueue(preliminaryDataQueue3, preliminaryDataQueue3_2);
            }
            else if (adds != null)
            {
                // Iterates over a snapshot, because preliminaryDataMoveQueueItem rebuilds queue 2
                // during the loop.
                foreach (string o in preliminaryDataQueue2.ToArray())
                {
                    if (!adds.Contains(o))
                    {
                        //3に降格
                        preliminaryDataMoveQueueItem(preliminaryDataQueue2, preliminaryDataQueue3, o);
                    }
                }

                // Files in the new batch are taken out of tier 3 and out of every
                // oldest-generation queue, so they are not evicted first.
                foreach (string o in adds)
                {
                    preliminaryDataDeleteQueueItem(preliminaryDataQueue3, o);
                    preliminaryDataDeleteQueueItem(preliminaryDataQueue1_3, o);
                    preliminaryDataDeleteQueueItem(preliminaryDataQueue2_3, o);
                    preliminaryDataDeleteQueueItem(preliminaryDataQueue3_3, o);
                }

                return;
            }

            // Selected files go to tier 1, which holds at most 10 entries. When it is full, its
            // oldest entry moves to tier 2 before the new one is added. The new file is then
            // removed from tiers 2 and 3, so it sits in one tier of the current generation.
            if (select)
            {
                //1
                if (preliminaryDataQueue1.Count >= 10)            //10は自由にきめてよろし・・・・
                {
                    preliminaryDataQueue2.Enqueue(preliminaryDataQueue1.Dequeue());
                }
                preliminaryDataQueue1.Enqueue(fileName);
                preliminaryDataDeleteQueueItem(preliminaryDataQueue2, fileName);
                preliminaryDataDeleteQueueItem(preliminaryDataQueue3, fileName);
            }
            else
            {
                // A non-selected file already in tier 1 keeps its place. Otherwise it is moved to
                // the tail of tier 2.
                if (!preliminaryDataQueue1.Contains(fileName))
                {
                    //2
                    preliminaryDataDeleteQueueItem(preliminaryDataQueue2, fileName);
                    preliminaryDataDeleteQueueItem(preliminaryDataQueue3, fileName);
                        preliminaryDataQueue2.Enqueue(fileName);
                }
            }
            preliminaryDirAdd = Path.GetDirectoryName(fileName);

            return;
            }
        }
        /// <summary>
        /// Deletes the cache file and every entry in the same directory named with its name plus
        /// "_*". The pattern list is read before anything is deleted. Directories matching the
        /// pattern fail File.Exists and stay.
        /// </summary>
        private void preliminaryDeleteFiles( string _fileName)
        {
            var dir = Path.GetDirectoryName(_fileName);
            var file = Path.GetFileName(_fileName);
            var a = Directory.GetFileSystemEntries(dir, file + "_*");
            if( File.Exists(_fileName))
            {
                File.Delete(_fileName);
            }

            foreach( var b in a)
            {
                if (File.Exists(b))
                {
                    File.Delete(b);
                }
            }

            return;
        }

        public static long GetDirectoryFileSize(string stDirPath)
        {
            return GetDirectoryFileSize(new DirectoryInfo(stDirPath));
        }


        /// <summary>
        /// Returns the total byte length of all files, recursing into every subdirectory. Directory
        /// entries themselves add nothing.
        /// </summary>
        public static long GetDirectoryFileSize(DirectoryInfo hDirectoryInfo)
        {
            long lDirSize = 0;

            //カレントディレクトリ配下のファイルすべてのサイズを足す
            foreach (FileInfo aFileInfo in hDirectoryInfo.GetFiles())
            {
                lDirSize += aFileInfo.Length;
            }

            //カレントディレクトリ配下のディレクトリすべてのサイズを足す
            foreach (DirectoryInfo aDirInfo in hDirectoryInfo.GetDirectories())
            {
                lDirSize += GetDirectoryFileSize(aDirInfo);
            }

            return lDirSize;
        }



        /// <summary>
        /// Drains _a and evicts cache entries in FIFO order until the cache is under the limit. It
        /// returns true only when it stops because the limit is met. Entries with no cache file are
        /// dropped from the queue. Skipped entries are re-enqueued after whatever was left
        /// undrained, so they move to the tail.
        /// </summary>
        private bool preliminaryDeleteItem(Queue _a, string _path, bool _select = false,bool _pre3=false)
        {
            bool bDelete = false;
            List<string> remains = new List<string>();
            string dir = Path.GetDirectoryName(_path);
            // Free space is read once before the loop, so the stop test compares the shrinking
            // cache size against this starting value.
            long totalFreeSpace = DortanexPhotoProUtility.GetDriveFreeSizeGB();
            lock (_a.SyncRoot)  //排他
            {
                while (true)
                {
                    if (_a.Count == 0)
                    {
                        break;
                    }
                    string b = (string)_a.Dequeue();
                    string path = m_tmpPath + "/" + b.GetHashCode().ToString();
                    if (File.Exists(path))
                    {
                        string d = Path.GetDirectoryName(b);
                        // Outside select mode, entries from the same directory as the file to
                        // develop are kept, unless this is a tier-3 queue (_pre3).
                        if ((!_select) && dir.Equals(d) && (!_pre3))
                        {
                            remains.Add(b);
                            continue;
                        }
                        // In select mode only the file about to be developed is protected; other
                        // same-directory entries can be evicted.
                        if( _select && _path.Equals(b))
                        {
                            remains.Add(b);
                            continue;
                        }
                        string _lockname = path + ".DEL";
                        // Creates the .DEL marker, then waits two seconds. If something removes
                        // the marker during that wait, the entry is treated as in use and kept.
                        using (FileStream fs = File.Create(_lockname))
                        { if (fs != null) fs.Close(); }
                        Thread.Sleep(2000);
                        if (!File.Exists(_lockname))   //使用中のファイルをロックファイルを作っただけで消されていたら次を消す
                        {
                            remains.Add(b);
                            continue;
                        }

                        Console.WriteLine("---------------------------- preliminaryDelete_1 ... " + b);
                        preliminaryDeleteFiles(path);
                        File.Delete(_lockname);

                        if (DortanexPhotoProUtility.IsDriveReady())
                        {
                            // Integer division rounds down to whole GB. Example: 3.7 GB of files
                            // gives 3. With m_limit 5, 4 > 3 passes, and eviction stops if more
                            // than 2 GB were free at entry.
                            long dirsize = GetDirectoryFileSize(this.m_tmpPath) / 1024 / 1024 / 1024; //Gバイトに換算
                            if ((m_limit - 1 > dirsize) && (totalFreeSpace > 2))
                            {
                                bDelete = true;
                                break;
                            }
                        }
                    }
                }
                foreach (string item in remains)
                {
                    Console.WriteLine("-----使わなかったリストを戻す preliminaryDelete_1 ... " + item);
                    _a.Enqueue(item);
                }
                remains.Clear();

                if (bDelete)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Same eviction as preliminaryDeleteItem, except that it walks the queue newest first and
        /// has no _pre3 option. It also differs in what it keeps: every entry it does not delete,
        /// including those with no cache file, goes back in its original order. The whole queue is
        /// drained before the walk, so that order is kept exactly.
        /// </summary>
        private bool preliminaryDeleteItemReverse(Queue _a, string _path, bool _select = false)
        {
            bool bDelete = false;
            List<string> remove = new List<string>();
            List<string> remains = new List<string>();
            string dir = Path.GetDirectoryName(_path);
            long totalFreeSpace = DortanexPhotoProUtility.GetDriveFreeSizeGB();
            lock (_a.SyncRoot)  //排他
            {
                while (true)
                {
                    if (_a.Count == 0)
                    {
                        break;
                    }
                    remove.Add((string)_a.Dequeue());
                }
                // Reversing puts the most recently queued entries first, so they are evicted
                // first.
                remove.Reverse();

                foreach (string item in remove)
                {
                    string path = m_tmpPath + "/" + item.GetHashCode().ToString();
                    if (File.Exists(path))
                    {
                        string d = Path.GetDirectoryName(item);
                        if ((!_select) && dir.Equals(d))
                        {
                            continue;
                        }
                        if (_select && _path.Equals(item))
                        {
                            continue;
                        }
                        string _lockname = path + ".DEL";
                        using (FileStream fs = File.Create(_lockname))
                        { if (fs != null) fs.Close(); }
                        Thread.Sleep(2000);
                        if (!File.Exists(_lockname))   //使用中のファイルをロックファイルを作っただけで消されていたら次を消す
                        {
                            continue;
                        }

                        // Despite its name, remains collects the deleted entries; they are later
                        // subtracted from remove.
                        remains.Add(item);
                        Console.WriteLine("---------------------------- preliminaryDelete_2 ... " + item);
                        preliminaryDeleteFiles(path);
                        File.Delete(_lockname);

                        if (DortanexPhotoProUtility.IsDriveReady())
                        {
                            long dirsize = GetDirectoryFileSize(this.m_tmpPath) / 1024 / 1024 / 1024; //Gバイトに換算
                            if ((m_limit - 1 > dirsize) && (totalFreeSpace > 2))
                            {
                                bDelete = true;
                                break;
                            }

                        }
                    }
                }

                foreach (string item in remains)
                {
                    // List.Remove drops only the first match, so a path queued twice loses one
                    // copy per deletion.
                    remove.Remove(item);
                }
                // Undoes the earlier reversal so the survivors are re-enqueued oldest first, as
                // before.
                remove.Reverse();

                foreach (string item in remove)
                {
                    Console.WriteLine("-----使わなかったリストを戻す preliminaryDelete_2 ... " + item);
                    _a.Enqueue(item);
                }
                remains.Clear();

                if (bDelete)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Returns true if the cache is already under the limit, or once an eviction pass brings it
        /// there. Queues are tried from the oldest generation (_3) to the current one; within each
        /// generation the order is tier 3, tier 2 and then tier 1. Tier 3 passes _pre3 so
        /// same-directory entries can go, and tier 2 is evicted newest first. A false result means
        /// every queue was tried without success, and the caller then skips developing the file.
        /// </summary>
        private bool preliminaryDelete(string _path, bool _select = false)
        {
            long totalFreeSpace = DortanexPhotoProUtility.GetDriveFreeSizeGB();
            long dirsize = GetDirectoryFileSize(this.m_tmpPath) / 1024 / 1024 / 1024; //Gバイトに換算
            if ((m_limit - 1 > dirsize) && (totalFreeSpace > 2))
            {
                return true;
            }

            if ( this.preliminaryDeleteItem(this.preliminaryDataQueue3_3, _path, _select, true))
            {
                return true;
            }
            if (this.preliminaryDeleteItemReverse(this.preliminaryDataQueue2_3, _path, _select))
            {
                return true;
            }
            if (this.preliminaryDeleteItem(this.preliminaryDataQueue1_3, _path, _select))
            {
                return true;
            }
            if (this.preliminaryDeleteItem(this.preliminaryDataQueue3_2, _path, _select, true))
            {
                return true;
            }
            if (this.preliminaryDeleteItemReverse(this.preliminaryDataQueue2_2, _path, _select))
            {
                return true;
            }
            if (this.preliminaryDeleteItem(this.preliminaryDataQueue1_2, _path, _select))
            {
                return true;
            }
            if (this.preliminaryDeleteItem(this.preliminaryDataQueue3, _path, _select, true))
            {
                return true;
            }
            if (this.preliminaryDeleteItemReverse(this.preliminaryDataQueue2, _path, _select))
            {
                return true;
            }
            if (this.preliminaryDeleteItem(this.preliminaryDataQueue1, _path, _select))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Removes only the main cache file; any "_*" companions made by preliminaryDeleteFiles'
        /// pattern stay.
        /// </summary>
        public void preliminaryDeleteFile( string fileName )
        {
            string path = m_tmpPath + "/" + fileName.GetHashCode().ToString();
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            return;
        }

        /// <summary>
        /// Runs on the task started by preliminary. It develops each file of the batch in order and
        /// stops early when m_trminatePreliminary is set. m_isPreliminary is true only from after
        /// the m_isOpen check until the finally block.
        /// </summary>
        public int preliminaryThread( FuncImagePram param )
        {
            try
            {
                Thread.Sleep(1000);
                int count = 0;
                Console.WriteLine("---------------------------- 1. in preliminaryThread  -----------------------------");
                // The m_isOpen flag is checked again after this call, since an open may have begun
                // during the one-second sleep.
                preliminaryStop(param.preliminarySelect, false, false);
                if (m_isOpen )
                {
                    Console.WriteLine("★★★★★★★★★★★ これから開くから事前はできない");
                    return 0;
                }

                m_isPreliminary = true;
                Console.WriteLine("---------------------------- 2. start preliminaryThread  -----------------------------");
                foreach ( String j in param.preliminaryfileNames)
                {
                    // count is 1-based and includes files that are later skipped, so the select
                    // cutoff is by list position.
                    count++;
                    if( m_trminatePreliminary )
                    {
                        Console.WriteLine("---------------------------- X. 終了指示 preliminaryThread" + DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff"));
                        break;
                    }

                    Console.WriteLine("---------------------------- 3. X3F/Iの事前現像を開始[" + j + "]:" + DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff"));
                    if (funcPtrStartPreliminaryIconUpdate != null)
                    {
                        funcPtrStartPreliminaryIconUpdate();
                    }

                    //ファイル情報を取得する
                    FileIOManager fio = new FileIOManager();
                    ImageFileInfo fileInfo = new ImageFileInfo();
                    EmReturn funRet = fio.readFileInfo(j, fileInfo, false, null, false, false);
                    // Only the two success codes go on; files that fail to read are skipped
                    // silently.
                    if (funRet == EmReturn.EM_RET_SUCCESS || funRet == EmReturn.EM_RET_SUCCESS_NO_USED_CM)
                    {
                        //現像可能なファイルは処理を継続する
                        //X3FまたはIファイルか
                        if ((fileInfo.FileType == EmFileType.EM_FILE_TYPE_X3F) ||
                            (fileInfo.FileType == EmFileType.EM_FILE_TYPE_JPEG))
                        {
                            // A DataFormat of zero is filled in before the switch. Formats not
                            // listed below fall out of the switch and are skipped.
                            if ((fileInfo.DataFormat == 0x00000000))
                            {
                                getInstance().getInputImageDataformat(fileInfo);
                            }

                            switch (fileInfo.DataFormat)
                            {
                                case (uint)(FileIOComDefine.emDataFormat.EM_DATA_FORMAT_JPEG_10_BIT_SONIC):
                                case (uint)(FileIOComDefine.emDataFormat.EM_DATA_FORMAT_JPEG_12_BIT_SONIC):
                                case (uint)(FileIOComDefine.emDataFormat.EM_DATA_FORMAT_JPEG_14_BIT_SONIC):
                                case (uint)(FileIOComDefine.emDataFormat.EM_DATA_FORMAT_RAW_12_BIT_SONIC):
                                case (uint)(FileIOComDefine.emDataFormat.EM_DATA_FORMAT_RAW_14_BIT_4x5):
                                case (uint)(FileIOComDefine.emDataFormat.EM_DATA_FORMAT_RAW_14_BIT_4x5_HF):
                                case (uint)(FileIOComDefine.emDataFormat.EM_DATA_FORMAT_RAW_16_BIT_4x5):
                                case (uint)(FileIOComDefine.emDataFormat.EM_DATA_FORMAT_RAW_16_BIT_4x5_HF):
                                    {
                                        bool select = param.preliminarySelect;
                                        // select holds only for the first selectCount files and
                                        // never past the tenth. Example: with selectCount 3, files
                                        // 1 to 3 keep the caller's flag and file 4 on is false.
                                        // With selectCount 20, files 11 and later are false.
                                        if( ( count > param.preliminarySelectCount ) || ( count > 10 ) )
                                        {
                                            select = false;
                                        }

                                        string dirpath = this.m_tmpPath + "/" + fileInfo.FileName.GetHashCode().ToString();
                                        // A file that is already cached is not developed again; it
                                        // is only re-registered in the queues, which may move it
                                        // between tiers.
                                        if (File.Exists(dirpath))
                                        {
                                            preliminaryDataAdd(j, select, null);
                                            break;
                                        }

                                        // The break leaves only the switch, so the loop goes on to
                                        // the next file.
                                        if(!preliminaryDelete( j, select))
                                        {
                                            break;
                                        }

                                        int trueFalse = 0;

                                        // The .LOCK marker exists for the whole development and is
                                        // removed in finally, whether the run succeeds, is
                                        // cancelled or throws.
                                        string _lockname = this.m_tmpPath + "/" + fileInfo.FileName.GetHashCode().ToString() + ".LOCK";
                                        try
                                        {
                                            using (FileStream fs = File.Create(_lockname))
                                            { if (fs != null )fs.Close(); }
                                            param.fileInfo = fileInfo;
                                            this.getCapabilityDataClass(fileInfo);
                                            // progressBarCallBackPreliminary is the path by which
                                            // m_preliminaryCancel can reach the native side during
                                            // development.
                                            param.progressBarCallBack = progressBarCallBackPreliminary;    //処理中にDLLからのプログレスバーを更新する際に使用するコールバック関数。「プログレスバー連動機能」を無効にする際には、　NULLを指定する。
                                            param.imageEditEndCallBack = null;    //全フィルタを適応した画像が出力された際に使用するコールバック関数。通知が必要ない場合には、 NULLを指定する。
                                                                                  //復元センサーに渡す調整パラメーターを取得する
                                            ClassAdjustmentParameters processingParams = new ClassAdjustmentParameters();
                                            processingParams.eProcessMode = EProcessMode.EM_PROCESS_MODE_NORMAL;
                                            stRECT rcInputImagePixel = new stRECT();
                                            rcInputImagePixel.left = 0;
                                            rcInputImagePixel.top = 0;
                                            rcInputImagePixel.right = 0;
                                            rcInputImagePixel.bottom = 0;
                                            nint cpInputImage = System.IntPtr.Zero;        // 画像データ
                                            nint cpLensInfo = System.IntPtr.Zero;
                                                                                           //新規作成時に設定する調整パラメーターの生成
                                            var parameterIF = new AdjustmentParametersIF(fileInfo);
                                            parameterIF.setSppSection(E_SPPA_SELECT_GROUP.EM_PARAM_SAVE_SPPA_FUNCTION);
                                            //新規読み込みの調整パラメーターを取得する
                                            getAdjustmentParametersFirstGeneration(EmFilterMode.EM_FILTER_MODE_AFP, 0, "無題", parameterIF, ref processingParams);

                                            SKSizeI dstImageSize = FileIOUtility.GetImageSize(fileInfo);
                                            // The pixel rectangle spans the whole image, from
                                            // (0,0) to its width and height.
                                            rcInputImagePixel.right = dstImageSize.Width;
                                            rcInputImagePixel.bottom = dstImageSize.Height;
                                            uint numberOfGain = 0;
                                            fileInfo.getTagValue(EmTagID.EMTAGID_NUMBER_OF_GAIN, ref numberOfGain);
                                            SKSizeI editRgbSize =
                                                FileIOUtility.GetImageSize(fileInfo);
                                            // The ushort casts keep only the low 16 bits, so
                                            // dimensions are assumed to be at most 65535.
                                            processingParams.usWidth = (ushort)editRgbSize.Width;
                                            processingParams.usHeight = (ushort)editRgbSize.Height;
                                            param.clsAdjustmentParameters = processingParams;
                                            param.cpInputImage = cpInputImage;
                                            param.cpLensInfo = cpLensInfo;
                                            param.rcInputImagePixel = rcInputImagePixel;
                                            param.clsAutoAdjustmentParameters = processingParams;
                                            param.filterMode = Dortanex.PhotoPro.Common.EmFilterMode.EM_FILTER_MODE_AFP;
                                            param.RevForm = null;
                                            // A nonzero result removes any partial output, so that
                                            // file is never registered in the queues.
                                            trueFalse = funcImagePreliminary(param);
                                            if (trueFalse != 0)     //途中で止められた
                                            {
                                                preliminaryDeleteFiles(dirpath);
                                            }
                                            else
                                            {
                                                preliminaryDataAdd(j, select, null);
                                            }
                                        }
                                        catch (Exception exception)
                                        {
                                            Console.WriteLine("preliminaryThread Exception. [" + exception.Message + "]:" + DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff"));
                                            preliminaryDeleteFiles(dirpath);
                                        }
                                        finally
                                        {
                                            if (File.Exists(_lockname))
                                            {
                                                File.Delete(_lockname);
                                            }
                                            // finalizeEditImage runs after every attempt,
                                            // including failed or cancelled ones.
                                            this.finalizeEditImage(fileInfo, false, 0);
                                            Console.WriteLine("---------------------------- 4. X3F/Iの事前現像を終了[" + j + "]@@@@@@@@@@@@@@@ " + trueFalse.ToString() + " :" + DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff"));
                                        }
                                        // Leaves the switch and continues with the next file.
                                        break;
                                    }
							}
						}
					}
				}
            }
            catch (Exception ex)
            {
                Console.WriteLine("preliminaryThread Exception 2. [" + ex.Message + "]:" + DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff"));
                // On an exception the stop callback runs here and then again in finally.
                if( funcPtrStopPreliminaryIconUpdate != null)
                {
                    funcPtrStopPreliminaryIconUpdate();
                }
            }
            finally
            {
                Console.WriteLine(DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff") + "@@@@@@@@@@@@@@@@@@@@@@ 事前現像を終了 @@@@@@@@@@@@@@@@@@@@@@");
                m_isPreliminary = false;
                if (funcPtrStopPreliminaryIconUpdate != null)
                {
                    funcPtrStopPreliminaryIconUpdate();
                }
            }
            return 0;
        }

        /// <summary>
        /// Static, and marked as a Mono P/Invoke callback so native code can call it while
        /// developing. It reads the cancel flag through the static m_mainProcess instance.
        /// </summary>
        [ObjCRuntime.MonoPInvokeCallback(typeof(Manager.ImageProcessingManager.funcPtrPercentage))]
        private static int progressBarCallBackPreliminary(int iPercentage, IntPtr objData)
        {
            Console.WriteLine("---------------------------- progressBarCallBackPre -----------------------------:" + iPercentage.ToString());
            // While m_preliminaryCancel is set, every progress report returns the cancel ID to the
            // native caller; otherwise it returns the normal ID.
            if (m_mainProcess.m_preliminaryCancel)
            {
                System.Console.WriteLine(System.DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff") + "★★★★★★★★★★★ DLLからのプログレスバーコールバックコール:キャンセルを持ち帰る" + iPercentage.ToString() + "[%]");
                return m_mainProcess.iApp2DllCancelID;
            }
            else
            {
                System.Console.WriteLine(System.DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss.fff") + "★★★★★★★★★★★ DLLからのプログレスバーコールバックコール:処理中..." + iPercentage.ToString() + "[%]");
            }
            return m_mainProcess.iApp2DllNormalID;
        }
    }
}
