using System;

namespace SmartDeviceProject3.Common
{
    public static class HttpUtility
    {
        public static string UrlEncode(string s)
        {
            return Uri.EscapeDataString(s ?? "");
        }
    }
}
