using System;
using System.Diagnostics;

namespace Dortanex.PhotoPro.Manager.MemoryManager
{
    public class ClassMemoryManagerSystemInfo
    {
        public static bool isMemoryFailPoint(int iMemUsageInMB)
        { // isMemoryFailPoint
            bool bSufficientMemory = true;

            System.Runtime.MemoryFailPoint mfpCheck = null;

            try
            {
                // Get the system page size
                Int32 iSystemPageSize = Environment.SystemPageSize;
                // Find out how much memory all our processes is using:
                Int32 iMemoryUsage = 0;
                Process[] processList = Process.GetProcesses();
                foreach (Process process in processList)
                {
                    process.Refresh();
                    // Each working set is truncated to whole MB before summing, so processes below
                    // 1 MB add nothing.
                    iMemoryUsage = iMemoryUsage + (Int32)(process.WorkingSet64 / 1048576L);
                }
                // The physical memory in MB minus the total MB in use is compared with the request in
                // MB; sufficient only when the difference is at least the request.
                Int64 lPhysicalMemoryInMB;
                using (PerformanceCounter physicalMemory = new PerformanceCounter("Mono Memory", "Total Physical Memory"))
                {
                    lPhysicalMemoryInMB = physicalMemory.RawValue / 1048576L;
                }
                if ((lPhysicalMemoryInMB - iMemoryUsage) < iMemUsageInMB)
                {
                    bSufficientMemory = false;
                }                
            }
            catch (InsufficientMemoryException)
            {
                bSufficientMemory = false;
            }
            finally
            {
                // mfpCheck is never assigned, so this dispose step never runs.
                if (mfpCheck != null)
                {
                    mfpCheck.Dispose();
                }
            }

            return bSufficientMemory;
        } // isMemoryFailPoint
    }
}
