/*
 * Static helpers that read user and device values from the phone's extended property stores and
 * return them as strings. Most getters call ToString on the stored value. GetUserID cuts a fixed
 * slice out of the user value, and GetDeviceUniqueId turns a byte array into a string of decimal
 * digits.
 */
using System;
using Microsoft.Phone.Info;

namespace LanroVik.Core
{
    public class TBDeviceInfo
    {
        public static string GetUserID()
        {
            Object oUserAnoId = new object();

            string US = "";
            // When the property is missing, the empty string set above is returned.
            if (UserExtendedProperties.TryGetValue("ANID", out oUserAnoId))
            {
                if (null == oUserAnoId)
                {
                    return string.Empty;
                }

                US = oUserAnoId as string;
                
                // Keeps the 32 characters that start at index 2, so the stored string must be at
                // least 34 characters long or Substring throws ArgumentOutOfRangeException.
                US = US.Substring(2, 32);
            }

            return US; 
        }

        public static string GetDeviceUniqueId()
        {
            var id = DeviceExtendedProperties.GetValue("DeviceUniqueId") as byte[];

            string outPutId = "";
            string tempId = "";

            // Each byte becomes its decimal value left-padded with zeros to three digits, so the
            // result is exactly three characters per byte. Example: bytes 7, 42 and 255 give
            // "007042255".
            foreach (var i in id)
            {
                tempId = i.ToString();
                if (1 == tempId.Length)
                {
                    tempId = "00" + tempId;
                }
                else if (2 == tempId.Length)
                {
                    tempId = "0" + tempId;
                }

                outPutId += tempId;
            }

            return outPutId;
        }

        public static string GetDeviceManufacturer()
        {
            var id = DeviceExtendedProperties.GetValue("DeviceManufacturer").ToString();

            return id;
        }

        public static string GetApplicationCurrentMemoryUsage()
        {
            var id = DeviceExtendedProperties.GetValue("ApplicationCurrentMemoryUsage").ToString();

            return id;
        }

        public static string GetDeviceName()
        {
            var id = DeviceExtendedProperties.GetValue("DeviceName").ToString();

            return id;
        }

        public static string GetDeviceFirmwareVersion()
        {
            var id = DeviceExtendedProperties.GetValue("DeviceFirmwareVersion").ToString();

            return id;
        }

        public static string GetDeviceHardwareVersion()
        {
            var id = DeviceExtendedProperties.GetValue("DeviceHardwareVersion").ToString();

            return id;
        }

        public static string GetDeviceTotalMemory()
        {
            var id = DeviceExtendedProperties.GetValue("DeviceTotalMemory").ToString();

            return id;
        }

        public static string GetApplicationPeakMemoryUsage()
        {
            var id = DeviceExtendedProperties.GetValue("ApplicationPeakMemoryUsage").ToString();

            return id;
        }
    }
}
