/*
 * Holds one note with its type and audit fields. The Note text can be encrypted and decrypted in
 * place by an encryptor built from CreatorID.
 */
using System;
using WebApp.Crypt;

namespace prirorel.RemoteTechObj
    {
    public class NoteDetail
        {
        #region "Public Properties"
        public int NoteDetailID { get; set; }
        public string Note { get; set; }
        public string ShortNote
            {
            // Reads Note.Length directly, so Note must be non-null. Longer notes are cut to their
            // first 64 characters.
            get { return Note.Length > 64 ? Note.Substring(0, 64) : Note; }
            } // truncate to 64 chars
        public int NoteTypeID { get; set; }
        public string NoteType { get; set; }
        public DateTime CreateDate { get; set; }
        public string CreatorID { get; set; }
        public DateTime LastUpdate { get; set; }
        public string UpdatorID { get; set; }
        public bool IsEditable { get; set; }
        #endregion

        #region "Public Methods"
        /// <summary>
        /// Replaces Note with its encrypted form, so calling it twice encrypts already encrypted
        /// text. Both methods pass the current CreatorID to the encryptor.
        /// </summary>
        public void Encrypt()
            {
            var encryptor = new EaEncryptors.NoteDetailEncryptor(CreatorID);
            Note = encryptor.Encrypt(Note);
            }

        public void Decrypt()
            {
            var encryptor = new EaEncryptors.NoteDetailEncryptor(CreatorID);
            Note = encryptor.Decrypt(Note);
            }
        #endregion
        }
    }
