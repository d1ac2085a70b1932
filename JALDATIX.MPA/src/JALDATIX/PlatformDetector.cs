using System;
using System.IO;
using System.Runtime.InteropServices;

namespace JALDATIX
{
    public static class PlatformDetector
    {
        public static bool IsRaspberryPi()
        {
            // מוודא שהמערכת היא לינוקס (אם זה ווינדוס, ודאי שזה לא RPi)
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
                return false;

            try
            {
                // קוראים את מידע הליבה של המערכת
                string deviceTreeModel = File.ReadAllText("/proc/device-tree/model").ToLower();

                // Orange Pi and Armbian boards also count, so CKPort drives the GPIO lines on
                // them; any read error, including a missing file, gives false.
                return deviceTreeModel.Contains("raspberry") ||
                    deviceTreeModel.Contains("orange") ||
                    deviceTreeModel.Contains("armbian");
            }
            catch
            {
                // אם הקובץ לא קיים (כמו ב-WSL) זה אומר ש-100% זה לא פיזי
                return false;
            }
        }
    }
}
