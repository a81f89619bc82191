// Stand-in for the ERP-side WebApp.Crypt encryptors, which cannot be had here.
// Only the members that RemoteTech calls.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace WebApp.Crypt
{
    public static class EaEncryptors
    {
        public class NoteDetailEncryptor { public NoteDetailEncryptor(string key) { } public string Encrypt(string s) => null; public string Decrypt(string s) => null; }
        public class NoteTypeEncryptor { public string Decrypt(string s) => null; }
        public class RijndaelEncryptor { public RijndaelEncryptor(string key) { } public string Decrypt(string s) => null; }
    }
}
