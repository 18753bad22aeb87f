/*
 * Finds sensor plug-in libraries in a folder beside the running assembly, loads each one and
 * collects the capability data it reports. Which folder is used depends on whether the preference
 * manager lists any GPU. The loaded handles, the image processing manager and the file list are
 * static, so every instance shares them. A static counter tracks live instances, and the finalizer
 * of the last one finalizes and disposes every loaded library. makeDllCapabilityDataList does its
 * work only while the shared handle list is empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Threading;

using Dortanex.PhotoPro;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using Dortanex.PhotoPro.Manager.PreferenceManager;
using Dortanex.PhotoPro.Common;
using System.Reflection;
using EnumReturn = Dortanex.PhotoPro.Common.EReturnStatus;

namespace Dortanex.PhotoPro.Manager.VersionCheckManager
{
    public class ClassVersionCheckManager
    {
        /// <summary>
        /// Static, so the loaded libraries are shared by every instance and are loaded at most once
        /// while any instance exists.
        /// </summary>
        static String[] sSensorDllList = null;
        /// <summary>
        /// Count of live instances. The constructor raises it and the finalizer lowers it, so
        /// shared cleanup runs only when it reaches zero.
        /// </summary>
        static int sInstanceCount = 0;
        static ClassImageProcessingManager clsImageProcessingManager;
        static ClassDllCapabilityData clsDllCapabilityData;
        /// <summary>
        /// Handles of the libraries that loaded. A non-empty list also marks the scan as already
        /// done.
        /// </summary>
        static List<UnManagedDll> hdlDortanexDllist = null;


        //최신버전 체크하기!
        public ClassVersionCheckManager()
        {
            Interlocked.Increment(ref sInstanceCount);
            if (hdlDortanexDllist == null)
            {
                hdlDortanexDllist = new List<UnManagedDll>();
            }

            if(clsImageProcessingManager == null)
            {
                clsImageProcessingManager = new ClassImageProcessingManager();
            }
        }

        ~ClassVersionCheckManager()
        {
            // Decrement returns the new value. With two instances, the first one finalized sees 1
            // and returns, and the second sees 0 and cleans up.
            if (Interlocked.Decrement(ref sInstanceCount) > 0)
            {
                return;
            }
            // 모두 지우고 Dll List Dispose 날림
            foreach (UnManagedDll tmpifaceDllMod in hdlDortanexDllist)
            {
                // Each library is finalized through the image processing manager before its handle
                // is disposed.
                clsImageProcessingManager.dllFinalize(tmpifaceDllMod);
                tmpifaceDllMod.Dispose();
            }
            hdlDortanexDllist.Clear();

		}





        /// <summary>
        /// Adds one capability entry to the caller's list for each library that loads and reports
        /// successfully. ret ends as the status of the last library handled, so if A fails to load
        /// and then B succeeds, the result is SUCCESS.
        /// </summary>
        public int makeDllCapabilityDataList(List<ClassDllCapabilityData> clsDllCapabilityDataList)
        {
            int ret = (int)EnumReturn.SUCCESS;

			//중복호출 방지
            if (hdlDortanexDllist.Count > 0) //이미 검사 된 상태이면
            {
                return (int)EnumReturn.E_ALREADY_CHECKED;
            }

            try
            {
                ret = getDllFiles();

                if (ret == (int)EnumReturn.SUCCESS)
                {               
                    foreach (string dll in sSensorDllList)
                    {
                        UnManagedDll hdlTmpIfaceMod = new UnManagedDll(dll);
                        // A zero module handle means the load failed, so the Win32 last error is
                        // read right away to describe why.
                        if (!hdlTmpIfaceMod.ipModuleHandle.Equals(IntPtr.Zero))
                        {
                            // The handle is tracked before capabilities are queried, so the
                            // library stays loaded and is cleaned up later even if its query
                            // fails.
                            hdlDortanexDllist.Add(hdlTmpIfaceMod);

                            // The static field is replaced for each library. An entry whose query
                            // fails is disposed and not added to the caller's list.
                            clsDllCapabilityData = new ClassDllCapabilityData();
                            ret = clsImageProcessingManager.getDllCapabilityData(clsDllCapabilityData, hdlTmpIfaceMod);
                            
                            if (ret == (int)EnumReturn.SUCCESS)
                            {
                                clsDllCapabilityDataList.Add(clsDllCapabilityData);
                            }
                            else
                            {
                                DortanexPhotoProUtility.InitLog("clsImageProcessingManager.getDllCapabilityData(): Err " + dll, false);
                                clsDllCapabilityData.Dispose();
                            }
                        }
                        else
                        {
                            int errorCode = Marshal.GetLastWin32Error();
                            var eMsg = new Win32Exception(errorCode).Message;
                            DortanexPhotoProUtility.InitLog(string.Format("Not found: {0} Code({1}) {2}", dll, errorCode, eMsg), false);
                            ret = (int)EnumReturn.E_RTS_PLUGIN_LOAD;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DortanexPhotoProUtility.InitLog("Catch Exception " + ex.Message, false);
                // The exception is logged and then passed on to the caller.
                throw ex;
            }

            
            return ret;

        }

        private int getDllFiles()
        {
            //Sensor DLL List 확보
            string sensorDllPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // A GPU counts as present when the GPU list has at least one entry; an empty list
            // selects the non-GPU folder.
            bool bGPUInstalled = PreferenceManager.PreferenceManager.GPUInfo.Count <= 0 ? false : true;
            if (bGPUInstalled == false) //GPU 없는 PC이면
            {
                sensorDllPath += ClassVersionCheckConst.sSensorDllFolder_NonGPU; //sensor_DGPU 폴더로 변경
            }
            else
            {
                sensorDllPath += ClassVersionCheckConst.sSensorDllFolder;
            }

            if (!Directory.Exists(sensorDllPath))
            {
                DortanexPhotoProUtility.InitLog("E_RTS_PLUGIN_FOLDER_NOT_FOUND: " + sensorDllPath, false);
                return (int)EnumReturn.E_RTS_PLUGIN_FOLDER_NOT_FOUND;
            }

            // Only the folder itself is searched, not its subfolders, for files matching the dll
            // pattern.
            sSensorDllList = Directory.GetFiles(sensorDllPath, ClassVersionCheckConst.sSensorDllExtension);
            if (sSensorDllList.Count() == 0)
            {
                DortanexPhotoProUtility.InitLog("E_RTS_PLUGIN_DLL_NOT_FOUND: " + sensorDllPath, false);
                return (int)EnumReturn.E_RTS_PLUGIN_DLL_NOT_FOUND;
            }

            return (int)EnumReturn.SUCCESS;

        }
    }
}
