/*
 * Loads each sensor library found in a folder two levels above the entry assembly and asks the
 * image processing manager for its capability data. The native handles sit in a static list shared
 * by all instances. A static counter tracks live instances, and the finalizer that brings it to
 * zero finalizes and disposes every handle. makeDllCapabilityDataList loads libraries only while
 * that list is empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;

using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using DortanexBridaTorUtility = Dortanex.PhotoPro.Common.DortanexPhotoProUtility;

namespace Dortanex.BridaTor.Manager.VersionCheckManager
{
    public class ClassVersionCheckManager
    {
        /// <summary>
        /// Set by getDllFiles to the full paths of matching files.
        /// </summary>
        private static String[] sSensorDllList;
        /// <summary>
        /// Created once and shared; it queries and finalizes each library.
        /// </summary>
        private static ClassImageProcessingManager clsImageProcessingManager;
        private static ClassDllCapabilityData clsDllCapabilityData = null;

        // native dll handle
        private static List<UnManagedDll> hdlDortanexDllist;
        /// <summary>
        /// Counts live instances so that handles are freed only by the last finalizer.
        /// </summary>
        private static int nInstanceCount = 0;

        public ClassVersionCheckManager()
        {
            Interlocked.Increment(ref nInstanceCount);
            // Only the first instance creates the shared objects; later instances reuse them.
            if (hdlDortanexDllist == null)
            {
                hdlDortanexDllist = new List<UnManagedDll>();
            }

            if (clsImageProcessingManager == null) 
            {                
                clsImageProcessingManager = new ClassImageProcessingManager();
            }
        }

        /// <summary>
        /// Handles are freed only here, after dllFinalize on each one, so they live until the
        /// last instance is finalized.
        /// </summary>
        ~ClassVersionCheckManager()
        {
            // Example: with two instances alive, the first finalizer takes the count from 2 to 1
            // and returns, and the second takes it to 0 and frees the handles.
            if (Interlocked.Decrement(ref nInstanceCount) != 0 || hdlDortanexDllist == null)
            {
                return;
            }
            foreach (UnManagedDll hdlDortanexDll in hdlDortanexDllist)
            {
                // dllFinalize runs before Dispose, while the handle is still valid.
                clsImageProcessingManager.dllFinalize(hdlDortanexDll);
                hdlDortanexDll.Dispose();
            }
            // An empty list lets a later makeDllCapabilityDataList call load the libraries again.
            hdlDortanexDllist.Clear();
        }

        public int makeDllCapabilityDataList(List<ClassDllCapabilityData> clsDllCapabilityDataList)
        {
            int nRet = 0;

            // Libraries are already loaded, so the scan is skipped with code 5 and the caller's
            // list is left unchanged.
            if (hdlDortanexDllist.Count > 0) {
                return 5;
            }
            try
            {
                // Get all dll file list
                nRet = getDllFiles();
                // A missing folder (2) or a folder with no matching files (3) is returned as is.
                if ( nRet == 0) 
                {
                    // Check the version of DLLs
                    foreach (string sSensorDllPath in sSensorDllList)
                    {
                        UnManagedDll hdlDortanexDll = new UnManagedDll(sSensorDllPath);

                        // A zero module handle means loading failed, so the handle is not added to
                        // the list.
                        if (!hdlDortanexDll.ipModuleHandle.Equals(IntPtr.Zero))
                        {
                            // The handle is stored before the query, so a library whose query
                            // fails stays loaded until the finalizer runs.
                            hdlDortanexDllist.Add(hdlDortanexDll);

                            clsDllCapabilityData = new ClassDllCapabilityData();

                            // nRet is overwritten for each library, so the result reflects the
                            // last one: a failed load (3) followed by a successful query returns
                            // 0.
                            nRet = clsImageProcessingManager.getDllCapabilityData(clsDllCapabilityData, hdlDortanexDll);

                            if (nRet == 0)
                            {
                                clsDllCapabilityDataList.Add(clsDllCapabilityData);
                            }
                            else
                            {
                                DortanexBridaTorUtility.InitLog("clsImageProcessingManager.getDllCapabilityData(): Err " + sSensorDllPath, false);
                                // Only successful capability objects reach the caller; a failed
                                // one is disposed here.
                                clsDllCapabilityData.Dispose();
                            }
                        }
                        else
                        {
                            // The error code is read right after the load attempt, before logging
                            // can replace it.
                            int lastError = Marshal.GetLastWin32Error();
                            string reason = new Win32Exception(lastError).Message;
                            DortanexBridaTorUtility.InitLog($"Not found: {sSensorDllPath} Code({lastError}) {reason}", false);
                            nRet = 3;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                DortanexBridaTorUtility.InitLog("Catch Exception " + e.Message, false);
                // The exception is logged, then passed on to the caller.
                throw e;
            }

            return nRet;
        }

        private int getDllFiles() 
        {
            string sExePath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            // Example: an entry assembly in /a/b/c gives /a/b/c/../../sensor, which resolves to
            // /a/sensor.
            string sDirPath = sExePath + "/../../sensor";

            if (!Directory.Exists(sDirPath))
            {
                DortanexBridaTorUtility.InitLog("E_RTS_PLUGIN_FOLDER_NOT_FOUND: " + sDirPath, false);
                return 2;
            }
            else
            {
                // Only files directly in the folder that match the pattern are returned, as full
                // paths.
                sSensorDllList = Directory.GetFiles(sDirPath, ClassVersionCheckConst.sSensorDllExtension);

                if (sSensorDllList.Count() == 0)
                {
                    DortanexBridaTorUtility.InitLog("E_RTS_PLUGIN_DLL_NOT_FOUND: " + sDirPath, false);

                    return 3;
                }
            }
            return 0;
        }
    }
}
