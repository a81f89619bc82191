/*
 * Writes entries to the Windows event log through a static helper that switches itself off after
 * its first failure.
 */
using System.Diagnostics;

namespace prirorel.RemoteTechObj.Logging
{
	public class EventLog
	{
		private static bool _bEventLoggingEnabled = true;

		public static string LastEventLogError;

		private EventLog()
		{
		}

		public static bool LogMessage(string sSource, string sMessage, EventLogEntryType eType)
		{
			try
			{
				if (_bEventLoggingEnabled)
				{
					System.Diagnostics.EventLog.WriteEntry(sSource, sMessage, eType);
					return true;
				}
			}
			catch (System.Exception ex)
			{
				// Once cleared, the flag stays false for the life of the process, so later calls
				// return false without trying to write.
				_bEventLoggingEnabled = false;
				LastEventLogError = ex.Message;
			}
			return false;
		}
	}// end-of-class EventLog 
}// end-of-namespace prirorel.RemoteTechObj.Logging 
