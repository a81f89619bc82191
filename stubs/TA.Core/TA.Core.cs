// Stand-in for the TA.Core utility library, which cannot be had here.
// Only the members that RemoteTech calls. SimpleCrypt is reversible with a fixed key of this stand-in
// (AES from .NET); values written by the original library cannot be read with it.
using System;
using System.Globalization;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Text;

namespace TA.Core
{
    public static class Consts { public static readonly DateTime DateNull = DateTime.MinValue; }

    public static class Validation
    {
        public static bool ValidateEmailAddress(string address)
        {
            if (string.IsNullOrWhiteSpace(address)) return false;
            try
            {
                var parsed = new MailAddress(address.Trim());
                return parsed.Address == address.Trim() && parsed.Host.Contains(".");
            }
            catch (FormatException)
            {
                return false;
            }
        }

        /// <summary>Digits only (a leading '+' and spaces allowed), 7 to 15 of them.</summary>
        public static bool ValidateFaxNumber(string digits)
        {
            if (digits == null) return false;
            string s = digits.Replace(" ", "");
            if (s.StartsWith("+")) s = s.Substring(1);
            if (s.Length < 7 || s.Length > 15) return false;
            foreach (char c in s) if (c < '0' || c > '9') return false;
            return true;
        }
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
        const string SystemDateFormat = "yyyy-MM-dd'T'HH:mm:ss";

        public static DateTime TruncateSeconds(DateTime value) => new DateTime(value.Ticks - value.Ticks % TimeSpan.TicksPerMinute, value.Kind);

        public static DateTime RoundToNearestSecond(DateTime value)
        {
            long ticks = (value.Ticks + TimeSpan.TicksPerSecond / 2) / TimeSpan.TicksPerSecond * TimeSpan.TicksPerSecond;
            return new DateTime(Math.Min(ticks, DateTime.MaxValue.Ticks - DateTime.MaxValue.Ticks % TimeSpan.TicksPerSecond), value.Kind);
        }

        public static string ToSystemDateString(DateTime value) => value.ToString(SystemDateFormat, CultureInfo.InvariantCulture);
        public static DateTime ParseSystemDateString(string text) => DateTime.ParseExact(text.Trim(), SystemDateFormat, CultureInfo.InvariantCulture);
    }
    public static class TimeExtensions   // name free; needed for dt.TruncateSeconds()
    {
        public static DateTime TruncateSeconds(this DateTime value) => Time.TruncateSeconds(value);
    }
    public static class Crypt            // class, not namespace (needs the 2 dead `using TA.Core.Utils.Crypt;` lines removed)
    {
        public static class Tools
        {
            /// <summary>Reversible: encrypt gives Base64 text, decrypt gives the text back ("" stays "").</summary>
            public static string SimpleCrypt(string text, bool encrypt) => SimpleCrypt(0, text, "RemoteTech.SimpleCrypt", encrypt);

            /// <summary>As above under a key of the caller's (method picks the key space).</summary>
            public static string SimpleCrypt(int method, string password, string key, bool encrypt)
            {
                if (string.IsNullOrEmpty(password)) return "";
                using (var sha = SHA256.Create())
                using (Aes aes = Aes.Create())
                {
                    aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(method.ToString(CultureInfo.InvariantCulture) + ":" + key));
                    byte[] iv = new byte[16];
                    Array.Copy(sha.ComputeHash(aes.Key), iv, 16);
                    aes.IV = iv;
                    if (encrypt)
                    {
                        byte[] plain = Encoding.UTF8.GetBytes(password);
                        using (ICryptoTransform t = aes.CreateEncryptor()) return Convert.ToBase64String(t.TransformFinalBlock(plain, 0, plain.Length));
                    }
                    byte[] cipher = Convert.FromBase64String(password);
                    using (ICryptoTransform t = aes.CreateDecryptor()) return Encoding.UTF8.GetString(t.TransformFinalBlock(cipher, 0, cipher.Length));
                }
            }
        }
    }
}
