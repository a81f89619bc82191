/*
 * Carries one file attached to a linked record: its bytes, names, paths, size, MIME type, dates
 * and upload flag. Every member is a plain auto-property, and nothing here ties FileSize to the
 * length of FileBytes.
 */
namespace prirorel.RemoteTechObj
{
	public class Attachment
	{		
		
		public int LinkID { get; set; }		
		public int LinkTypeID { get; set; }		
		public byte[] FileBytes { get; set; }		
		public string FileName { get; set; }		
		public int DBFileID { get; set; }		
		public string Description { get; set; }		
		public string MimeType { get; set; }		
		public System.DateTime LastModifiedDate { get; set; }		
		public long FileSize { get; set; }		
		public bool Uploaded { get; set; }		
		public string DirectoryPath { get; set; }		
		public string FullPath { get; set; }		
		public string PathFileName { get; set; }		
		public System.DateTime CreateDate { get; set; }		
		
	}
}
