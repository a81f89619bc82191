// Stand-in for the ERP-side WebApp.Crypt encryptors, which cannot be had here.
// Only the members that RemoteTech calls. AES from .NET under keys of this stand-in: text is
// Base64(IV + cipher); what the ERP itself wrote cannot be read with it.
using System;
using System.Security.Cryptography;
using System.Text;

namespace WebApp.Crypt
{
    public static class EaEncryptors
    {
        public abstract class Encryptor
        {
            readonly byte[] key;
            protected Encryptor(string purpose, string key)
            {
                using (var sha = SHA256.Create()) this.key = sha.ComputeHash(Encoding.UTF8.GetBytes(purpose + ":" + (key ?? "")));
            }

            public string Encrypt(string plain)
            {
                if (string.IsNullOrEmpty(plain)) return plain ?? "";
                using (Aes aes = Aes.Create())
                {
                    aes.Key = key;
                    aes.GenerateIV();
                    byte[] data = Encoding.UTF8.GetBytes(plain);
                    using (ICryptoTransform t = aes.CreateEncryptor())
                    {
                        byte[] cipher = t.TransformFinalBlock(data, 0, data.Length);
                        var all = new byte[aes.IV.Length + cipher.Length];
                        aes.IV.CopyTo(all, 0);
                        cipher.CopyTo(all, aes.IV.Length);
                        return Convert.ToBase64String(all);
                    }
                }
            }

            public string Decrypt(string text)
            {
                if (string.IsNullOrEmpty(text)) return text ?? "";
                byte[] all = Convert.FromBase64String(text);
                using (Aes aes = Aes.Create())
                {
                    aes.Key = key;
                    byte[] iv = new byte[16];
                    Array.Copy(all, iv, 16);
                    aes.IV = iv;
                    using (ICryptoTransform t = aes.CreateDecryptor())
                        return Encoding.UTF8.GetString(t.TransformFinalBlock(all, 16, all.Length - 16));
                }
            }
        }

        /// <summary>Note text, keyed on the note's creator.</summary>
        public class NoteDetailEncryptor : Encryptor { public NoteDetailEncryptor(string key) : base("NoteDetail", key) { } }

        /// <summary>The permitted-users list of a note type.</summary>
        public class NoteTypeEncryptor : Encryptor { public NoteTypeEncryptor() : base("NoteType", "") { } }

        /// <summary>Rijndael with a 128-bit block is AES.</summary>
        public class RijndaelEncryptor : Encryptor { public RijndaelEncryptor(string key) : base("Rijndael", key) { } }
    }
}
