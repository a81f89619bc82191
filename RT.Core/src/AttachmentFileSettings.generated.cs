/*
 * Pairs a maximum attachment size with a storage path, with no checks.
 */
namespace prirorel.RemoteTechObj
{
	public class AttachmentFileSettings
	{		
		
		public double MaxSize { get; set; }		
		public string Path { get; set; }		
		
	}
}
