// Stand-in for the TA.Core utility library, which cannot be had here.
// Only the members that RemoteTech calls.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace TA.Core
{
    public static class Consts { public static readonly DateTime DateNull; }
    public static class Validation
    {
        public static bool ValidateEmailAddress(string address) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public static bool ValidateFaxNumber(string digits) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
    }
}
namespace TA.Core.Navigation
{
    public static class Constants { public static class Product { public const string DISPLAYNAME_REMOTETECH = "RemoteTech"; } }
}
namespace TA.Core.Utils
{
    public static class Time
    {
        public static DateTime TruncateSeconds(DateTime value) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public static DateTime RoundToNearestSecond(DateTime value) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public static string ToSystemDateString(DateTime value) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public static DateTime ParseSystemDateString(string text) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
    }
    public static class TimeExtensions   // name free; needed for dt.TruncateSeconds()
    {
        public static DateTime TruncateSeconds(this DateTime value) => Time.TruncateSeconds(value);
    }
    public static class Crypt            // class, not namespace (needs the 2 dead `using TA.Core.Utils.Crypt;` lines removed)
    {
        public static class Tools
        {
            public static string SimpleCrypt(string text, bool encrypt) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
            public static string SimpleCrypt(int method, string password, string key, bool encrypt) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        }
    }
}
