/*
 * Reports whether another process with the same name is running from the same executable path,
 * comparing lowercased paths.
 */
using System;
using System.Diagnostics;

namespace StartApp
{
   public static class ProcessInfo
    {
        public static bool IsAllreadyRunning()
        {
            Process current = Process.GetCurrentProcess();
            string fileName = current.MainModule.FileName.ToLower();
            foreach (Process process in Process.GetProcessesByName(current.ProcessName))
            {
                // The Id check skips the current process, which the name lookup also returns.
                if (process.Id != current.Id && fileName == process.MainModule.FileName.ToLower())
                {
                    return true;
                }
            }
            return false;
        }
    }
}
