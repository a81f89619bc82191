using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net.Configuration;
using System.Net.Mail;
using System.Text.RegularExpressions;
using DG.DB;
using DG.DB.Utils;

namespace Globals
{
	/// <summary>
	/// The feature options (tables RTFeatures and RTFeatureOptions), per technician with the global
	/// rows as defaults, and the few system settings read with them.
	/// </summary>
	/// <remarks>
	/// A global row has TechnicianID NULL; a technician's own row with the same name wins over it.
	/// The 'Enabled' row of a feature is its on/off switch, which FeatureConfig writes on its own
	/// (chkEnabled_CheckedChanged), so it is not one of the options that LoadFeatureOptions returns
	/// and ClearFeatureOptions removes. Company-wide switches are RTCoOptions rows, named like the
	/// keys the client configuration sends (ConfigurationController).
	/// </remarks>
	public static class Configuration
	{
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
		/// A barcode-scanner app that the client calls through its URL; the app is chosen by the
		/// client's user agent (table RTBarcodeSettings).
		/// </summary>
		public class BarcodeSetting
		{
			public string AppID;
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

			/// <summary>
			/// Drops the cached settings, so the next read of EmailSettings loads them again.
			/// </summary>
			public void Clear()
			{
				Reset( _dictEmailSettings );
			}
		}

		#region Feature options
		/// <summary>
		/// An application setting (web.config appSettings); "" when it is not set.
		/// </summary>
		public static string GetOption( string sOption )
		{
			return ConfigurationManager.AppSettings[ sOption ] ?? "";
		}

		/// <summary>
		/// The option of the signed-in technician (Environment.AgentID), else the global row.
		/// </summary>
		public static string GetOption( Constants.RTFeatures enmFeature, string sOption )
		{
			return GetOption( Environment.AgentID, enmFeature, sOption );
		}

		/// <summary>
		/// The technician's own row of the option, else the global row; "" when neither exists.
		/// Technician 0 (Basic.IDNull) reads the global row.
		/// </summary>
		public static string GetOption( int iTechnicianID, Constants.RTFeatures enmFeature, string sOption )
		{
			string sValue = "";
			Results rs = null;
			try
			{
				SQLString sql = new SQLString();
				// DESC puts the technician's row before the global row (NULL sorts last).
				sql.Append( "SELECT Value FROM RTFeatureOptions WHERE RTFeatureID = [@RTFeatureID] AND Name = [@Name] AND (TechnicianID IS NULL OR TechnicianID = [@TechnicianID]) ORDER BY TechnicianID DESC" );
				sql.addInt( "@RTFeatureID", (int)enmFeature );
				sql.addString( "@Name", sOption );
				sql.addInt( "@TechnicianID", iTechnicianID );
				if ( Connection.ExecuteSQLStringWithRs( sql, out rs ) )
				{
					sValue = rs.NZFieldValueString( "Value" );
				}
			}
			finally
			{
				Connection.CloseResults( rs );
			}
			return sValue;
		}

		/// <summary>
		/// Every option of the feature for the technician: the global rows, replaced by the
		/// technician's own rows where he has them, so every key of the global rows is present.
		/// bOverridden tells whether the technician has options of his own.
		/// </summary>
		public static void LoadFeatureOptions( Constants.RTFeatures enmFeature, int iTechnicianID, out Dictionary<string, string> options, out bool bOverridden )
		{
			Dictionary<Constants.RTFeatures, Dictionary<string, string>> all = LoadOptions( enmFeature, iTechnicianID, out bOverridden );
			options = all.ContainsKey( enmFeature ) ? all[ enmFeature ] : new Dictionary<string, string>();
			options.Remove( Constants.RTOptions.Enabled );
		}

		/// <summary>
		/// The options of every feature for the technician, 'Enabled' included.
		/// </summary>
		public static Dictionary<Constants.RTFeatures, Dictionary<string, string>> LoadAllFeatureOptions( int iTechnicianID )
		{
			bool bOverridden;
			return LoadOptions( Constants.RTFeatures.NotSet, iTechnicianID, out bOverridden );
		}

		/// <summary>
		/// Writes the options as the technician's own rows, or as the global rows for technician 0;
		/// rows of other names are kept.
		/// </summary>
		public static void SaveFeatureOptions( Constants.RTFeatures enmFeature, int iTechnicianID, Dictionary<string, string> options )
		{
			try
			{
				Connection.BeginTrans( "SaveFeatureOptions" );
				SQLStatement sql = new SQLStatement();
				foreach ( KeyValuePair<string, string> option in options )
				{
					sql.Reset( "RTFeatureOptions" );
					sql.Where.Append( "RTFeatureID = [@RTFeatureID] AND " + TechnicianFilter( iTechnicianID ) + " AND Name = [@Name]" );
					sql.Where.addInt( "@RTFeatureID", (int)enmFeature );
					sql.Where.addZNInt( "@TechnicianID", iTechnicianID );
					sql.Where.addString( "@Name", option.Key );
					Connection.ExecuteStatement( sql, SQLStatement.StatementType.Delete, false );

					sql.Reset( "RTFeatureOptions" );
					sql.addInt( "RTFeatureID", (int)enmFeature );
					sql.addZNInt( "TechnicianID", iTechnicianID );
					sql.addString( "Name", option.Key );
					sql.addString( "Value", option.Value ?? "" );
					Connection.ExecuteStatement( sql, SQLStatement.StatementType.Insert, false );
				}
				Connection.CommitTrans( "SaveFeatureOptions" );
			}
			catch ( Exception )
			{
				Connection.RollbackTrans( "SaveFeatureOptions" );
				throw;
			}
		}

		/// <summary>
		/// Deletes the technician's own options of the feature, so the global rows apply again.
		/// </summary>
		public static void ClearFeatureOptions( Constants.RTFeatures enmFeature, int iTechnicianID )
		{
			SQLStatement sql = new SQLStatement( "RTFeatureOptions" );
			sql.Where.Append( "RTFeatureID = [@RTFeatureID] AND TechnicianID = [@TechnicianID] AND Name <> [@Enabled]" );
			sql.Where.addInt( "@RTFeatureID", (int)enmFeature );
			sql.Where.addInt( "@TechnicianID", iTechnicianID );
			sql.Where.addString( "@Enabled", Constants.RTOptions.Enabled );
			Connection.ExecuteStatement( sql, SQLStatement.StatementType.Delete, false );
		}

		/// <summary>
		/// "TechnicianID IS NULL" for the global rows (the value is added with addZNInt), else
		/// "TechnicianID = n", as FeatureConfig's TechnicianString does.
		/// </summary>
		private static string TechnicianFilter( int iTechnicianID )
		{
			return ( iTechnicianID == Basic.IDNull ? "TechnicianID IS " : "TechnicianID = " ) + "[@TechnicianID]";
		}

		/// <summary>
		/// The global rows of one feature (or of all, for NotSet) overlaid with the technician's rows.
		/// </summary>
		private static Dictionary<Constants.RTFeatures, Dictionary<string, string>> LoadOptions( Constants.RTFeatures enmFeature, int iTechnicianID, out bool bOverridden )
		{
			var globalRows = new Dictionary<Constants.RTFeatures, Dictionary<string, string>>();
			var techRows = new Dictionary<Constants.RTFeatures, Dictionary<string, string>>();
			bOverridden = false;
			Results rs = null;
			try
			{
				SQLString sql = new SQLString();
				sql.Append( "SELECT RTFeatureID, TechnicianID, Name, Value FROM RTFeatureOptions WHERE (TechnicianID IS NULL OR TechnicianID = [@TechnicianID])" );
				if ( enmFeature != Constants.RTFeatures.NotSet )
				{
					sql.Append( " AND RTFeatureID = [@RTFeatureID]" );
					sql.addInt( "@RTFeatureID", (int)enmFeature );
				}
				sql.addInt( "@TechnicianID", iTechnicianID );
				if ( Connection.ExecuteSQLStringWithRs( sql, out rs ) )
				{
					while ( rs.HasMoreRecords() )
					{
						bool bGlobal = rs.FieldValueIsNull( "TechnicianID" );
						var rows = bGlobal ? globalRows : techRows;
						Constants.RTFeatures enmRowFeature = (Constants.RTFeatures)rs.FieldValueInt( "RTFeatureID" );
						if ( !rows.ContainsKey( enmRowFeature ) )
						{
							rows.Add( enmRowFeature, new Dictionary<string, string>() );
						}
						string sName = rs.FieldValueString( "Name" );
						rows[ enmRowFeature ][ sName ] = rs.NZFieldValueString( "Value" );
						if ( !bGlobal && sName != Constants.RTOptions.Enabled )
						{
							bOverridden = true;
						}
						rs.MoveNext();
					}
				}
			}
			finally
			{
				Connection.CloseResults( rs );
			}

			foreach ( KeyValuePair<Constants.RTFeatures, Dictionary<string, string>> feature in techRows )
			{
				if ( !globalRows.ContainsKey( feature.Key ) )
				{
					globalRows.Add( feature.Key, new Dictionary<string, string>() );
				}
				foreach ( KeyValuePair<string, string> option in feature.Value )
				{
					globalRows[ feature.Key ][ option.Key ] = option.Value;
				}
			}
			return globalRows;
		}
		#endregion

		#region Company settings
		private static readonly Dictionary<string, SmtpSettings> _dictEmailSettings = new Dictionary<string, SmtpSettings>();
		private static readonly Dictionary<string, Dictionary<string, string>> _dictCallListColors = new Dictionary<string, Dictionary<string, string>>();
		private static readonly Dictionary<string, List<BarcodeSetting>> _dictBarcodeSettings = new Dictionary<string, List<BarcodeSetting>>();
		private static readonly Dictionary<string, List<string>> _dictBarcodeFormats = new Dictionary<string, List<string>>();

		/// <summary>
		/// The cached value for the signed-in company's database (and sKey), loaded on first use.
		/// </summary>
		private static T Cached<T>( Dictionary<string, T> cache, string sKey, Func<T> load )
		{
			string sCacheKey = Environment.Database.ToLowerInvariant() + "|" + sKey;
			lock ( cache )
			{
				T value;
				if ( !cache.TryGetValue( sCacheKey, out value ) )
				{
					value = load();
					cache.Add( sCacheKey, value );
				}
				return value;
			}
		}

		private static void Reset<T>( Dictionary<string, T> cache )
		{
			lock ( cache )
			{
				cache.Clear();
			}
		}

		/// <summary>
		/// A company setting (table RTCoOptions); "" when the row is missing.
		/// </summary>
		private static string GetCoOption( string sName )
		{
			SQLString sql = new SQLString();
			sql.Append( "SELECT Value FROM RTCoOptions WHERE Name = [@Name]" );
			sql.addString( "@Name", sName );
			return Connection.GetSingleDBValueNZString( sql.getSQLString() );
		}

		/// <summary>
		/// web.config's system.net/mailSettings when it names an SMTP host, else the RTCoOptions
		/// rows that FeatureConfig's e-mail page writes (the password SimpleCrypt-encrypted).
		/// Sending is possible with web.config's settings, or with a server and a sender address.
		/// </summary>
		public static SmtpSettings EmailSettings
		{
			get { return Cached( _dictEmailSettings, "", LoadEmailSettings ); }
		}

		private static SmtpSettings LoadEmailSettings()
		{
			SmtpSettings settings = new SmtpSettings();
			SmtpSection smtp = null;
			try
			{
				smtp = ConfigurationManager.GetSection( "system.net/mailSettings/smtp" ) as SmtpSection;
			}
			catch ( Exception )
			{
				// As in LicenseManager.URL: configuration that cannot be read (no web host) leaves
				// the database settings.
			}
			if ( smtp != null && smtp.DeliveryMethod == SmtpDeliveryMethod.Network && !string.IsNullOrEmpty( smtp.Network.Host ) )
			{
				settings.FromWebConfig = true;
				settings.Enabled = true;
				settings.FromAddress = smtp.From ?? "";
				settings.SmtpServer = smtp.Network.Host;
				settings.SmtpPort = smtp.Network.Port;
				settings.EnableSSL = smtp.Network.EnableSsl;
				settings.SmtpUser = smtp.Network.UserName ?? "";
				settings.SmtpPassword = "";
				settings.SmtpDomain = "";
				return settings;
			}

			Dictionary<string, string> values = new Dictionary<string, string>( StringComparer.OrdinalIgnoreCase );
			Results rs = null;
			try
			{
				SQLString sql = new SQLString();
				sql.Append( "SELECT Name, Value FROM RTCoOptions WHERE Name IN ('FromAddress', 'SmtpServer', 'SmtpPort', 'EnableSSL', 'SmtpUser', 'SmtpPassword', 'SmtpDomain')" );
				if ( Connection.ExecuteSQLStringWithRs( sql, out rs ) )
				{
					while ( rs.HasMoreRecords() )
					{
						values[ rs.FieldValueString( "Name" ) ] = rs.NZFieldValueString( "Value" );
						rs.MoveNext();
					}
				}
			}
			finally
			{
				Connection.CloseResults( rs );
			}

			string sValue;
			settings.FromAddress = values.TryGetValue( "FromAddress", out sValue ) ? sValue : "";
			settings.SmtpServer = values.TryGetValue( "SmtpServer", out sValue ) ? sValue : "";
			int.TryParse( values.TryGetValue( "SmtpPort", out sValue ) ? sValue : "", out settings.SmtpPort );
			settings.EnableSSL = values.TryGetValue( "EnableSSL", out sValue ) && sValue == "1";
			settings.SmtpUser = values.TryGetValue( "SmtpUser", out sValue ) ? sValue : "";
			settings.SmtpPassword = values.TryGetValue( "SmtpPassword", out sValue ) && sValue != "" ? TA.Core.Utils.Crypt.Tools.SimpleCrypt( sValue, false ) : "";
			settings.SmtpDomain = values.TryGetValue( "SmtpDomain", out sValue ) ? sValue : "";
			settings.Enabled = settings.SmtpServer.Trim() != "" && settings.FromAddress.Trim() != "";
			return settings;
		}

		/// <summary>
		/// The meter module (menu link, meter readings, client configuration).
		/// </summary>
		public static bool EnableMeters
		{
			get { return GetCoOption( "EnableMeters" ) == "1"; }
		}

		/// <summary>
		/// Help-desk mode: remarks on labor entries.
		/// </summary>
		public static bool EnableHelpDesk
		{
			get { return GetCoOption( "EnableHelpDesk" ) == "1"; }
		}

		/// <summary>
		/// The e-automate over-allocation policy, stored as its number or its name.
		/// </summary>
		public static OverAllocationSettings EaOverAllocationSetting
		{
			get { return (OverAllocationSettings)Enum.Parse( typeof( OverAllocationSettings ), GetCoOption( "EautoOverAllocationSetting" ), true ); }
		}

		public static bool AreServiceableItemsEnabled()
		{
			return GetCoOption( "ServiceableItemsEnabled" ) == "1";
		}

		/// <summary>
		/// The technician may ask for the invoice of a call (ptools' invoice request).
		/// </summary>
		public static bool IsAutoInvoiceFromRTEnabled()
		{
			return GetCoOption( "AutoInvoiceFromRTEnabled" ) == "1";
		}

		/// <summary>
		/// The technician may send a test fax (ptools' fax test).
		/// </summary>
		public static bool IsFaxTestTaskEnabled()
		{
			return GetCoOption( "FaxTestEnabled" ) == "1";
		}
		#endregion

		#region Call list colours
		/// <summary>
		/// Call-list colours (RRGGBB): "p" + priority from RTPriorityColors, "bc" + bill code from
		/// the global UseCustomListConfig rows that FeatureConfig adds (Name = bill code).
		/// </summary>
		public static Dictionary<string, string> CallListColorOverrides
		{
			get { return Cached( _dictCallListColors, "", LoadCallListColors ); }
		}

		private static Dictionary<string, string> LoadCallListColors()
		{
			Dictionary<string, string> colors = new Dictionary<string, string>();
			Results rs = null;
			try
			{
				SQLString sql = new SQLString();
				sql.Append( "SELECT p.Priority, pc.Color FROM RTPriorityColors pc INNER JOIN SCPriorities p ON pc.PriorityID = p.PriorityID" );
				if ( Connection.ExecuteSQLStringWithRs( sql, out rs ) )
				{
					while ( rs.HasMoreRecords() )
					{
						colors[ "p" + rs.FieldValueString( "Priority" ) ] = rs.FieldValueString( "Color" );
						rs.MoveNext();
					}
				}
				Connection.CloseResults( rs );
				rs = null;

				sql.Reset();
				sql.Append( "SELECT Name, Value FROM RTFeatureOptions WHERE RTFeatureID = [@RTFeatureID] AND TechnicianID IS NULL AND Name NOT IN ('Enabled', 'Filename', 'UseColors')" );
				sql.addInt( "@RTFeatureID", (int)Constants.RTFeatures.UseCustomListConfig );
				if ( Connection.ExecuteSQLStringWithRs( sql, out rs ) )
				{
					while ( rs.HasMoreRecords() )
					{
						colors[ "bc" + rs.FieldValueString( "Name" ) ] = rs.NZFieldValueString( "Value" );
						rs.MoveNext();
					}
				}
			}
			finally
			{
				Connection.CloseResults( rs );
			}
			return colors;
		}

		public static void ResetCallListColorOverrides()
		{
			Reset( _dictCallListColors );
		}
		#endregion

		#region Shared queues
		/// <summary>
		/// The active agents of the agent's groups (his primary groups, him included), then those
		/// of the related groups that the mode may reach: Pull needs CanPull, Push and User (a
		/// technician handing his call on) need CanPush. Only members marked RTVisible count, as in
		/// the call list's group filters (SBL_Call.LoadCallsByFilter).
		/// </summary>
		public static List<QueueDetails> GetSharedQueues( int iAgentID, Constants.ReassignmentMode enmMode )
		{
			List<string> relations = new List<string>();
			if ( ( enmMode & Constants.ReassignmentMode.Pull ) != 0 )
			{
				relations.Add( "gr.CanPull = 1" );
			}
			if ( ( enmMode & ( Constants.ReassignmentMode.Push | Constants.ReassignmentMode.User ) ) != 0 )
			{
				relations.Add( "gr.CanPush = 1" );
			}

			SQLString sql = new SQLString();
			sql.Append( @"
SELECT q.AgentID, a.PrefFullName, MIN(q.Related) [Related]
FROM (
    SELECT gm.AgentID, 0 [Related]
    FROM rsm.GroupMembers gm
    INNER JOIN rsm.GroupMembers mygroups ON gm.GroupID = mygroups.GroupID
    WHERE mygroups.AgentID = [@AgentID]
        AND gm.RTVisible = 1" );
			if ( relations.Count > 0 )
			{
				sql.Append( @"
    UNION
    SELECT gm.AgentID, 1 [Related]
    FROM rsm.GroupMembers gm
    INNER JOIN rsm.GroupRelations gr ON gm.GroupID = gr.RelatedGroupID AND (" + string.Join( " OR ", relations ) + @")
    INNER JOIN rsm.GroupMembers mygroups ON gr.GroupID = mygroups.GroupID
    WHERE mygroups.AgentID = [@AgentID]
        AND gm.RTVisible = 1" );
			}
			sql.Append( @"
) q
INNER JOIN SHAgents a ON q.AgentID = a.AgentID
WHERE a.Active = 1
GROUP BY q.AgentID, a.PrefFullName
ORDER BY MIN(q.Related), a.PrefFullName" );
			sql.addInt( "@AgentID", iAgentID );

			List<QueueDetails> queues = new List<QueueDetails>();
			Results rs = null;
			try
			{
				if ( Connection.ExecuteSQLStringWithRs( sql, out rs ) )
				{
					while ( rs.HasMoreRecords() )
					{
						queues.Add( new QueueDetails
						{
							AgentID = rs.FieldValueInt( "AgentID" ),
							Name = rs.FieldValueString( "PrefFullName" ),
							FromPrimaryGroup = rs.FieldValueInt( "Related" ) == 0
						} );
						rs.MoveNext();
					}
				}
			}
			finally
			{
				Connection.CloseResults( rs );
			}
			return queues;
		}
		#endregion

		#region Barcodes
		private static List<BarcodeSetting> LoadBarcodeSettings( string sAppID )
		{
			List<BarcodeSetting> settings = new List<BarcodeSetting>();
			Results rs = null;
			try
			{
				SQLString sql = new SQLString();
				sql.Append( "SELECT AppID, AppUrl, AppPlaceholder, UserAgentPattern, Enabled FROM RTBarcodeSettings" );
				if ( sAppID != null )
				{
					sql.Append( " WHERE AppID = [@AppID]" );
					sql.addString( "@AppID", sAppID );
				}
				// An enabled app is chosen before a disabled one that matches the same client.
				sql.Append( " ORDER BY Enabled DESC, AppID" );
				if ( Connection.ExecuteSQLStringWithRs( sql, out rs ) )
				{
					while ( rs.HasMoreRecords() )
					{
						settings.Add( new BarcodeSetting
						{
							AppID = rs.FieldValueString( "AppID" ),
							AppUrl = rs.NZFieldValueString( "AppUrl" ),
							AppPlaceholder = rs.NZFieldValueString( "AppPlaceholder" ),
							UserAgentPattern = rs.NZFieldValueString( "UserAgentPattern" ),
							Enabled = rs.FieldValueBool( "Enabled" )
						} );
						rs.MoveNext();
					}
				}
			}
			finally
			{
				Connection.CloseResults( rs );
			}
			return settings;
		}

		/// <summary>
		/// The stored setting of the app, read anew; null when there is none.
		/// </summary>
		public static BarcodeSetting GetBarcodeSetting( string sAppID )
		{
			List<BarcodeSetting> settings = LoadBarcodeSettings( sAppID );
			return settings.Count > 0 ? settings[ 0 ] : null;
		}

		/// <summary>
		/// The first setting whose UserAgentPattern (a regular expression, any case) matches the
		/// client's user agent; null when none does.
		/// </summary>
		public static BarcodeSetting GetBarcodeSettingByUserAgent( string sUserAgent )
		{
			foreach ( BarcodeSetting setting in Cached( _dictBarcodeSettings, "", () => LoadBarcodeSettings( null ) ) )
			{
				if ( setting.UserAgentPattern != "" && Regex.IsMatch( sUserAgent ?? "", setting.UserAgentPattern, RegexOptions.IgnoreCase ) )
				{
					return setting;
				}
			}
			return null;
		}

		public static void SaveBarcodeSetting( BarcodeSetting setting )
		{
			SQLStatement sql = new SQLStatement( "RTBarcodeSettings" );
			sql.addString( "AppUrl", setting.AppUrl );
			sql.addString( "AppPlaceholder", setting.AppPlaceholder );
			sql.addString( "UserAgentPattern", setting.UserAgentPattern );
			sql.addBool( "Enabled", setting.Enabled );
			sql.Where.Append( "AppID = [@AppID]" );
			sql.Where.addString( "@AppID", setting.AppID );
			Connection.ExecuteStatement( sql, SQLStatement.StatementType.Update );
			ResetBarcodeSettings();
		}

		public static void DeleteBarcodeSetting( string sAppID )
		{
			SQLStatement sql = new SQLStatement( "RTBarcodeSettings" );
			sql.Where.Append( "AppID = [@AppID]" );
			sql.Where.addString( "@AppID", sAppID );
			Connection.ExecuteStatement( sql, SQLStatement.StatementType.Delete, false );
			ResetBarcodeSettings();
		}

		public static void ResetBarcodeSettings()
		{
			Reset( _dictBarcodeSettings );
		}

		/// <summary>
		/// The formats the signed-in technician may scan: the BarcodingSupport option
		/// "BarcodeFormats" (comma list) that FeatureConfig stores.
		/// </summary>
		public static List<string> GetBarcodeFormats()
		{
			return Cached( _dictBarcodeFormats, Environment.AgentID.ToString(), () =>
			{
				List<string> formats = new List<string>();
				foreach ( string sFormat in GetOption( Constants.RTFeatures.BarcodingSupport, "BarcodeFormats" ).Split( new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries ) )
				{
					formats.Add( sFormat.Trim() );
				}
				return formats;
			} );
		}

		public static void ResetBarcodeFormats()
		{
			Reset( _dictBarcodeFormats );
		}
		#endregion
	}
}
