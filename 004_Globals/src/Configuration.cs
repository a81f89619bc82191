using System;
using System.Collections.Generic;

namespace Globals
{
	/// <summary>
	/// The feature options (tables RTFeatures and RTFeatureOptions), per technician with the global
	/// rows as defaults, and the few system settings read with them.
	/// </summary>
	public static class Configuration
	{
		private const string FILLED_BY = "filled by the issue \"Own missing logic\"";

		/// <summary>
		/// The e-automate policy when a part is allocated beyond the stock on hand.
		/// </summary>
		public enum OverAllocationSettings
		{
			Prevent		= 0,
			Warn		= 1,
			Cancel		= 2,
			UsePreOrder	= 3,
		}

		/// <summary>
		/// One technician or queue that shares a group with the agent.
		/// </summary>
		public class QueueDetails
		{
			public int AgentID;
			public string Name;
			public bool FromPrimaryGroup;
		}

		/// <summary>
		/// A barcode-scanner app that the client calls through its URL.
		/// </summary>
		public class BarcodeSetting
		{
			public string AppID;
			public string AppName;
			public string AppUrl;
			public string AppPlaceholder;
			public string UserAgentPattern;
			public bool Enabled;
		}

		/// <summary>
		/// The SMTP settings used to send e-mail.
		/// </summary>
		public class SmtpSettings
		{
			public bool Enabled;
			public bool FromWebConfig;
			public bool EnableSSL;
			public string FromAddress;
			public string SmtpServer;
			public int SmtpPort;
			public string SmtpUser;
			public string SmtpPassword;
			public string SmtpDomain;

			public void Clear() => throw new NotImplementedException(FILLED_BY);
		}

		public static string GetOption(string sOption) => throw new NotImplementedException(FILLED_BY);
		public static string GetOption(Constants.RTFeatures enmFeature, string sOption) => throw new NotImplementedException(FILLED_BY);
		public static string GetOption(int iTechnicianID, Constants.RTFeatures enmFeature, string sOption) => throw new NotImplementedException(FILLED_BY);

		public static void LoadFeatureOptions(Constants.RTFeatures enmFeature, int iTechnicianID, out Dictionary<string, string> options, out bool bOverridden) => throw new NotImplementedException(FILLED_BY);
		public static Dictionary<Constants.RTFeatures, Dictionary<string, string>> LoadAllFeatureOptions(int iTechnicianID) => throw new NotImplementedException(FILLED_BY);
		public static void SaveFeatureOptions(Constants.RTFeatures enmFeature, int iTechnicianID, Dictionary<string, string> options) => throw new NotImplementedException(FILLED_BY);
		public static void ClearFeatureOptions(Constants.RTFeatures enmFeature, int iTechnicianID) => throw new NotImplementedException(FILLED_BY);

		public static SmtpSettings EmailSettings => throw new NotImplementedException(FILLED_BY);
		public static bool EnableMeters => throw new NotImplementedException(FILLED_BY);
		public static bool EnableHelpDesk => throw new NotImplementedException(FILLED_BY);
		public static OverAllocationSettings EaOverAllocationSetting => throw new NotImplementedException(FILLED_BY);
		public static bool AreServiceableItemsEnabled() => throw new NotImplementedException(FILLED_BY);
		public static bool IsAutoInvoiceFromRTEnabled() => throw new NotImplementedException(FILLED_BY);
		public static bool IsFaxTestTaskEnabled() => throw new NotImplementedException(FILLED_BY);

		public static Dictionary<string, string> CallListColorOverrides => throw new NotImplementedException(FILLED_BY);
		public static void ResetCallListColorOverrides() => throw new NotImplementedException(FILLED_BY);

		public static List<QueueDetails> GetSharedQueues(int iAgentID, Constants.ReassignmentMode enmMode) => throw new NotImplementedException(FILLED_BY);

		public static BarcodeSetting GetBarcodeSetting(string sAppID) => throw new NotImplementedException(FILLED_BY);
		public static BarcodeSetting GetBarcodeSettingByUserAgent(string sUserAgent) => throw new NotImplementedException(FILLED_BY);
		public static void SaveBarcodeSetting(BarcodeSetting setting) => throw new NotImplementedException(FILLED_BY);
		public static void DeleteBarcodeSetting(string sAppID) => throw new NotImplementedException(FILLED_BY);
		public static void ResetBarcodeSettings() => throw new NotImplementedException(FILLED_BY);
		public static void ResetBarcodeFormats() => throw new NotImplementedException(FILLED_BY);
		public static List<string> GetBarcodeFormats() => throw new NotImplementedException(FILLED_BY);
	}
}
