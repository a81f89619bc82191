/*
 * Describes a note type's flags and keeps its list of permitted user names. That list arrives as
 * an encrypted comma-separated string, which SetPermittedUsers decrypts and splits.
 */
using System.Data;
using WebApp.Crypt;
using System.Collections.Generic;
using System.Linq;

namespace prirorel.RemoteTechObj
    {
    public class NoteType
        {
        #region "Field declarations"
        public int ID;
        public string Type;
        public string Description;
        public bool IsEditable;
        public bool IsSelectable;
        public bool IsEncrypted;
        public bool PermitAllUsers;
        public bool Active;
        private List<string> _permittedUsers = new List<string>();
        #endregion

        #region "Methods"
        public void SetPermittedUsers(string permittedUsers)
            {
            var encryptor = new EaEncryptors.NoteTypeEncryptor();
            string decrypted = encryptor.Decrypt(permittedUsers);
            // Empty entries are removed before trimming, so "a, b" gives "a" and "b", but "a, ,b"
            // keeps an empty name between them. Each call replaces the list, and enumerables taken
            // earlier keep the old one.
            _permittedUsers = (from s in decrypted.Split(new[] {","}, System.StringSplitOptions.RemoveEmptyEntries)
                               select s.Trim()).ToList();
            }

        public IEnumerable<string> PermittedUsers
            {
            get { return _permittedUsers.AsEnumerable(); }
            }
        #endregion
        }
    }
