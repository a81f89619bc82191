/*
 * Keeps per-user web state in the ASP.NET session and builds behaviour on it: time-zone offsets,
 * culture, database credentials, user, agent, home currency and device flags. The nested Format
 * class converts stored dates and numbers to and from strings in the user's culture, shifted by
 * TZAdjust. The page helpers emit client script through a page that Init must register on the
 * current thread first. InitConnection finds the company database and stores its credentials in
 * session, and OpenPageConnection later reads them back. The password, licence and version checks
 * run through that connection, and a missing session value read through getFromSession normally
 * logs the user out.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using DG.DB;
using System.Diagnostics;
using System.Web.UI;
using System.Web.UI.WebControls;
using RT.LM;
using RT.Localization;
using DG.DB.Utils;
using DG.Common.Utils.Encryption;
using System.Reflection;
using System.Threading;
using System.Data;
using System.Configuration;
using ApplicationCompliance;
using Globals;
using System.Web.Hosting;

namespace Globals
{
	/// <summary>
	/// Static members only: almost all state lives in HttpContext.Current.Session or in
	/// thread-static fields, so most members need a live request with a session.
	/// </summary>
	public class Environment
	{
		#region Client
		#region UI Format and Parse
		/// <summary>
		/// Display and parsing helpers for the UI; they read TZAdjust and UserCulture from the
		/// session on every call.
		/// </summary>
		public class Format
		{
			// convert date to user time
			public static DateTime ToUITime( DateTime dtDB )
			{
				// Shifts by TZAdjust minutes, e.g. client +60 and web server -300 gives +360, so
				// 10:00 stored becomes 16:00 shown.
				return AdjustDate( dtDB, Globals.Environment.TZAdjust );
			}
			// get sql time from related to user date
			public static DateTime FromUITime( DateTime dtDB )
			{
				// Inverse of ToUITime: subtracts the same TZAdjust minutes, turning a time entered
				// in the client's zone back into web-server time.
				return AdjustDate( dtDB, -Globals.Environment.TZAdjust );
			}

			private static DateTime AdjustDate( DateTime dt, int iTZOffset )
			{
				return dt.AddMinutes( iTZOffset );
			}
			#region Date Format and Parse

			public static string Date( DateTime dt )
			{
				return Date( dt, Globals.Environment.TZAdjust );
			}
			public static string Date( DateTime dt, int iTZOffset )
			{
				SqlDateTime minDate = SqlDateTime.MinValue;
				// Values at or before SqlDateTime.MinValue (1 January 1753), including
				// DateTime.MinValue, are treated as "no date" and shown as an empty string.
				if ( dt.CompareTo( minDate.Value ) <= 0 )
				{
					return "";
				}

				// The "d" pattern is the short date of UserCulture, so en-GB and en-US order day
				// and month differently.
				return Globals.Environment.Format.AdjustDate( dt, iTZOffset ).ToString( "d", Globals.Environment.UserCulture );
			}

			public static int ParseInt( string sInt )
			{
				return Globals.Environment.Format.ParseInt( sInt, true, Strings.A_NUMERIC_FIELD );
			}
			public static int ParseInt( string sInt, bool bRequired, string sFieldName )
			{
				string sFriendlyName;
				// An empty input is a value of 0 when optional; when required, the error message
				// uses the resource string looked up by sFieldName.
				if ( sInt.Length == 0 )
				{
					if ( !bRequired )
					{
						return 0;
					}
					sFriendlyName = Strings.ResourceManager.GetString( sFieldName );
					throw new FormatException( string.Format( Strings.IS_REQUIRED_AND_WAS_NOT_PROVIDED, Strings.ResourceManager.GetString( sFieldName ) ) );
				}
				try
				{
					// int.Parse here uses the thread's current culture, not UserCulture, unlike
					// ParseDouble. Overflow exceptions are not caught and pass through unwrapped.
					return int.Parse( sInt );
				}
				catch ( FormatException exception )
				{
					throw new FormatException( string.Format(Strings.NUMERIC_FIELDS_MUST_CONTAIN_ONLY_NUMERIC_VALUES_CHECK, Strings.ResourceManager.GetString( sFieldName ) ),
						exception );
				}
			}

			public static DateTime ParseDateTime( string sDateTime )
			{
				return Globals.Environment.Format.ParseDateTime( sDateTime, true, "A_DATE_FIELD" );
			}
			public static DateTime ParseDateTime( string sDateTime, bool bRequired, string sFieldName )
			{
				if ( sDateTime.Length == 0 )
				{
					// An optional empty date becomes SqlDateTime.MinValue, parsed from
					// MinDateString, which the Format display methods then render as an empty
					// string.
					if ( !bRequired )
					{
						return System.DateTime.Parse( Globals.Environment.MinDateString );
					}
					throw new FormatException( string.Format(Strings.IS_REQUIRED_AND_WAS_NOT_PROVIDED,
						Strings.ResourceManager.GetString( sFieldName ) ) );
				}
				return Globals.Environment.Format.ParseDateTime( sDateTime, Globals.Environment.TZAdjust );
			}
			public static DateTime ParseDateTime( string sDateTime, int iTZOffset )
			{
				try
				{
					// Parses in the user's culture, then subtracts iTZOffset, so a value typed in
					// client time is returned in web-server time. Only FormatException is
					// rewrapped with the expected-format message.
					return Globals.Environment.Format.AdjustDate( 
						System.DateTime.Parse( sDateTime, CultureInfo.CreateSpecificCulture( Globals.Environment.UserCultureName ) ), -iTZOffset);
				}
				catch ( FormatException exception )
				{
					throw new FormatException( Strings.DATES_MUST_BE_ENTERED_IN_EXPECTED_FORMAT_PLEASE_CHECK,
											   exception );
				}
			}

			#endregion
			#region DateTime Format

			public static string DateTime( DateTime dt )
			{
				return DateTime( dt, Globals.Environment.TZAdjust );
			}

			public static string DateTime( DateTime dt, int iTZOffset )
			{
				SqlDateTime minDate = SqlDateTime.MinValue;
				// Same "no date" rule as Date; otherwise the "g" pattern gives short date plus
				// short time in UserCulture.
				if ( dt.CompareTo( minDate.Value ) <= 0 )
				{
					return "";
				}
				dt = Globals.Environment.Format.AdjustDate( dt, iTZOffset );
				return dt.ToString( "g", Globals.Environment.UserCulture );
			}
			#endregion
			#region Time Format

			public static string Time( DateTime dt )
			{
				return Time( dt, Globals.Environment.TZAdjust );
			}
			public static string Time( DateTime dt, int iTZOffset )
			{
				SqlDateTime minDate = SqlDateTime.MinValue;
				if ( dt.CompareTo( minDate.Value ) <= 0 )
				{
					return "";
				}

				// The "t" pattern yields only the short time of UserCulture after the offset is
				// applied.
				return Globals.Environment.Format.AdjustDate( dt, iTZOffset ).ToString( "t", Globals.Environment.UserCulture );
			}
			#endregion

			#region Decimal
			public static string Decimal( Decimal dValue )
			{
				// Goes through double, so very large or very precise decimals can lose digits
				// before Double trims trailing zeros.
				return Globals.Environment.Format.Double( Convert.ToDouble( dValue ) , -1 );
			}
			public static double ParseDouble( string sDouble )
			{
				// Unlike ParseInt(string), this overload treats the field as optional, so an empty
				// string returns 0.0 instead of throwing.
				return Globals.Environment.Format.ParseDouble( sDouble, false, "A_NUMERIC_FIELD" );
			}
			public static double ParseDouble( string sDouble, bool bRequired, string sFieldName )
			{
				if ( sDouble.Length == 0 )
				{
					if ( !bRequired )
					{
						return 0.0;
					}
					throw new FormatException( string.Format(Strings.IS_REQUIRED_AND_WAS_NOT_PROVIDED, Strings.ResourceManager.GetString( sFieldName ) ) );
				}
				try
				{
					// Parsed with UserCulture, so "1.234,5" is accepted for Spanish cultures and
					// "1,234.5" for English ones.
					return double.Parse( sDouble, Globals.Environment.UserCulture );
				}
				catch ( FormatException ex )
				{
					throw new FormatException( string.Format(Strings.NUMERIC_FIELDS_MUST_CONTAIN_ONLY_NUMERIC_VALUES_CHECK, Strings.ResourceManager.GetString( sFieldName ) ),
						 ex );
				}
			}

			/// <summary>
			/// digits -1 means automatic: "N" formatting, then trailing fractional zeros are
			/// stripped. Any other value is appended to "N" as a fixed count of decimals.
			/// </summary>
			public static string Double( double val, int digits = -1 )
			{
				string format = "N";
				if ( digits == -1 )
				{
					// "N" rounds to the culture's default decimals and adds group separators, e.g.
					// 1234.50 in en-US gives "1,234.50", which is split at "." into "1,234" and
					// "50".
					string[] parts = val.ToString( format, Globals.Environment.UserCulture ).Split( new string[]{ Globals.Environment.UserCulture.NumberFormat.NumberDecimalSeparator }, StringSplitOptions.RemoveEmptyEntries );
					var tail = parts.Length > 1 ? parts[1].TrimEnd( '0' ) : "";
					// The tail "50" trims to "5", giving "1,234.5". For 3.00 the tail trims to
					// empty, so the separator is also dropped and the result is "3".
					return parts[0] + (string.IsNullOrWhiteSpace( tail ) ? "" : Globals.Environment.UserCulture.NumberFormat.NumberDecimalSeparator + tail);
				}
				else
				{
					format += digits;
					return val.ToString( format, Globals.Environment.UserCulture );
				}
			}
			#endregion

			#region Bool
			public static string Bool( bool val )
			{
				// False gives an empty string rather than a localized "no".
				return val ? Strings.YES : "";
			}
			#endregion
		}
		#endregion

		#region TZ Management
		/// <summary>
		/// Minutes to add to a web-server time to express it in the client's zone. Both offsets are
		/// read through getFromSession, so if either is missing the user is logged out.
		/// </summary>
		public static int TZAdjust
		{
			get
			{
				int iTZDif = Globals.Environment.WebServerTZOffset;
				return Globals.Environment.ClientTZOffset - iTZDif;
			}
		}
		public static int ServerTZOffset
		{
			// Offset in minutes of the database server's zone; only the SQL translation methods
			// below use it.
			get { return ( int )Globals.Environment.getFromSession( "ServerTZOffset" ); }
			set { Globals.Environment.putInSession( "ServerTZOffset", value ); }
		}

		public static int WebServerTZOffset
		{
			get { return ( int )Globals.Environment.getFromSession( "WebServerTZOffset" ); }
			set { Globals.Environment.putInSession( "WebServerTZOffset", value ); }
		}
		// number of minutes the client time is ahead or behind of GMT
		public static int ClientTZOffset
		{
			// The getter casts directly to int, so it requires the setter to have run earlier in
			// the session.
			get { return ( int )Globals.Environment.getFromSession( "ClientTZOffset" ); }
			set
			{
				// make sure web-server offset always remains in session
				Globals.Environment.WebServerTZOffset = ( int )System.TimeZone.CurrentTimeZone.GetUtcOffset( System.DateTime.Now ).TotalMinutes;
				Globals.Environment.putInSession( "ClientTZOffset", value ); 
			}
		}
		// convert local time to server time and back
		public static DateTime TranslateToSQLServer( DateTime clientTime )
		{
			// Maps a web-server local time to the database server's zone. DateTime.MinValue passes
			// through unchanged as a null date.
			int clientTimeOffsetMinutes;
			DateTime dtReturn = clientTime;
			if ( dtReturn != DateTime.MinValue )
			{
				// The offset is taken for the given date, so daylight saving on that date counts.
				// For example, local -240 and ServerTZOffset -300 adds -60 minutes.
				clientTimeOffsetMinutes = ( int )System.TimeZone.CurrentTimeZone.GetUtcOffset( clientTime ).TotalMinutes;
				if ( clientTimeOffsetMinutes != ServerTZOffset )
				{
					// When the offsets are equal, no adjustment is made.
					dtReturn = dtReturn.AddMinutes( Globals.Environment.ServerTZOffset - clientTimeOffsetMinutes );
				}
			}
			return dtReturn;
		}

		public static DateTime TranslateFromSQLServer( DateTime fromSQLLocal )
		{
			// The copy is rebuilt with DateTimeKind.Local and whole seconds only, so any
			// milliseconds from the database are dropped even when no shift applies.
			DateTime val = new DateTime( fromSQLLocal.Year, fromSQLLocal.Month, fromSQLLocal.Day, fromSQLLocal.Hour, fromSQLLocal.Minute, fromSQLLocal.Second, DateTimeKind.Local );
			int serverMinutes;
			// Null-like dates at or below the SQL minimum are returned without shifting. Otherwise
			// serverMinutes - ServerTZOffset is added, the reverse of TranslateToSQLServer.
			if( fromSQLLocal != DateTime.MinValue && fromSQLLocal > Globals.Environment.MinDateTime )
			{
				serverMinutes = ( int )System.TimeZone.CurrentTimeZone.GetUtcOffset( fromSQLLocal ).TotalMinutes;
				if ( serverMinutes != ServerTZOffset )
				{
					val = val.AddMinutes( serverMinutes - ServerTZOffset );
				}
			}
			return val;
		} 

		#endregion

		#region Language and Culture
		public static string ClientLanguage
		{
			get { return ( string )Globals.Environment.getFromSession( "ClientLanguage" ); }
			set { Globals.Environment.putInSession( "ClientLanguage", value ); }
		}

		public static Dictionary<string, CultureInfo> SupportedCultures
		{
			get
			{
				// A new case-insensitive dictionary is built on every access. Both "es-419" and
				// "es-CL" map to the es-ES culture, so they format identically.
				return new Dictionary<string, CultureInfo>( StringComparer.OrdinalIgnoreCase )
				{
					{ "en", CultureInfo.CreateSpecificCulture( "en" ) },
					{ "en-US", CultureInfo.CreateSpecificCulture( "en-US" ) },
					{ "en-GB", CultureInfo.CreateSpecificCulture( "en-GB" ) },
					{ "es", CultureInfo.CreateSpecificCulture( "es" ) },
					{ "es-419", CultureInfo.CreateSpecificCulture( "es-ES" ) },
					{ "es-CL", CultureInfo.CreateSpecificCulture( "es-ES" ) }
				};
			}
		}

		public static string UserCultureName
		{
			// Read straight from the session without the logout fallback; it is null until
			// SetUserCulture runs.
			get { return HttpContext.Current.Session[ "UserCultureName" ] as string; }
		}

		public static CultureInfo UserCulture
		{
			// A missing name falls back to en-US. A stored name is always a key of
			// SupportedCultures when it was set through SetUserCulture.
			get { return SupportedCultures[ UserCultureName ?? "en-US" ]; }
		}

		public static void SetUserCulture( IEnumerable<string> requestedCultures )
		{
			// The first requested name that SupportedCultures recognises wins, in the order given;
			// if none match, en-US is used. Both the name and the CultureInfo are stored.
			string cultureName = requestedCultures.FirstOrDefault( x => SupportedCultures.ContainsKey( x ) ) ?? "en-US";
			HttpContext.Current.Session[ "UserCultureName" ] = cultureName;
			HttpContext.Current.Session[ "UserCulture" ] = SupportedCultures[ cultureName ];
		}

		#endregion

		#region Tracing and Errors
		/// <summary>
		/// Calls to this method are compiled away unless TRACE is defined where it is called.
		/// </summary>
		[Conditional( "TRACE" )]
		public static void Trace( string sTraceMessage )
		{
			string sUser = Strings.USER_NOT_SET_WITH_SQUARE_BRACES;
			// Each line is prefixed with the session's "User" value, or a placeholder when no user
			// is stored.
			object user = HttpContext.Current.Session[ "User" ];
			if ( user != null )
			{
				sUser = user.ToString();
			}
			System.Diagnostics.Trace.WriteLine( sUser + " " + System.DateTime.Now.ToString() + " - " + sTraceMessage );
		}

		public static void DisplayError( Exception ex )
		{
			DisplayError( ex, false, "", false );
		}

		public static void DisplayError( Exception ex, string sRedirectToAfter )
		{
			DisplayError( ex, false, sRedirectToAfter, false );
		}

		public static void DisplayError( Exception ex, bool bAppendInnerEx )
		{
			DisplayError( ex, bAppendInnerEx, "", false );
		}

		public static void DisplayError( Exception ex, bool bAppendInnerEx, string sRedirectToAfter, bool bCloseAfter )
		{
			// Response.Redirect, Response.End and Server.Transfer end the request with
			// ThreadAbortException, so those are not reported as errors.
			if ( ex is ThreadAbortException )
			{
				return;
			}
			Trace( ex.ToString() );
			string sMessage = "";
			// Unless the "VerboseErrorMessages" option is "1", only messages are shown, e.g. "Save
			// failed" plus inner "Timeout" becomes "Save failed. Timeout". With "1", the full
			// exception text including the stack trace is shown.
			if ( Configuration.GetOption( "VerboseErrorMessages" ) != "1" )
			{
				string sText = ex.Message;
				if ( bAppendInnerEx && ex.InnerException != null )
				{
					if ( !sText.EndsWith( "." ) )
					{
						sText += ".";
					}
					sText = sText + " " + ex.InnerException.Message;
				}
				sMessage = sText;
			}
			else
			{
				sMessage = ex.ToString();
			}
			// With a redirect target the alert is followed by navigation to it; otherwise only the
			// alert is registered.
			if ( string.IsNullOrEmpty( sRedirectToAfter ) )
			{
				MsgBox( sMessage );
				return;
			}
			MsgBox( sMessage, sRedirectToAfter );
		}
		#endregion

		public static string getStackTraceString( StackTrace callStack )
		{
			string retValue = "";
			// Frame 0 is this method's caller. The loop runs from frame 2 up to, but not
			// including, the last frame, and overwrites retValue each time.
			int wrapEnd = callStack.FrameCount-1;
			int wrapIter = 1;
			MethodBase mb = callStack.GetFrame(wrapIter).GetMethod();
			wrapIter++;
			// The result names only the last frame visited: with 5 frames, frames 2 and 3 are
			// visited and frame 3 is returned. With 3 or fewer frames the result is an empty
			// string.
			for(;wrapIter < wrapEnd;wrapIter++)
			{
				mb = callStack.GetFrame(wrapIter).GetMethod();
				retValue = "Call Stack:" + mb.DeclaringType.Name +"." + mb.Name;
			}
			return retValue;
		}
		#region Page Level Functions
		/// <summary>
		/// Thread-static, so each request thread must call Init with its own Page before any
		/// MsgBox, Confirm, Popup or closing-error Redirect call.
		/// </summary>
		[ThreadStatic]
		private static Page _page;

		public static void Init( Page page )
		{
			_page = page;
		}


		public static string MinDateString
		{
			get
			{
				SqlDateTime minDate = SqlDateTime.MinValue;
				// Same SQL minimum date as MinDateTime, but as the string form produced by
				// Basic.GetSQLDateString; ParseDateTime parses it back for optional empty dates.
				return Basic.GetSQLDateString( minDate.Value );
			}
		}

		public static DateTime MinDateTime
		{
			get
			{
				SqlDateTime minDate = SqlDateTime.MinValue;
				return minDate.Value;
			}
		}

		#endregion
		#region Session Management

		private static object getFromSession( string sKey )
		{
			// This default overload logs the user out when the key is missing or the session
			// cannot be read.
			return Globals.Environment.getFromSession( sKey, true );
		}
		private static object getFromSession( string sKey, bool bKillSession )
		{
			try
			{
				// A stored null counts as missing. The exception thrown inside the try is caught
				// by the catch below like any other failure.
				object obj = HttpContext.Current.Session[ sKey ];
				if ( obj != null )
				{
					return obj;
				}
				throw new ApplicationException( Strings.REQUESTED_VALUE_IS_NOT_IN_SESSION );
			}
			catch
			{
				// In logout mode, Logout(true) either redirects to the login page or, for API
				// connections, throws UnauthorizedAccessException. If it returns normally, null is
				// returned to the caller.
				if ( bKillSession )
				{
					Globals.Environment.Logout( true );
					return null;
				}
				throw new ApplicationException( Strings.REQUESTED_VALUE_IS_NOT_IN_SESSION );
			}
		}

		private static void putInSession( string sKey, object oValue )
		{
			try
			{
				// Any failure to write, such as having no current session, logs the user out
				// instead of throwing.
				HttpContext.Current.Session[ sKey ] = oValue;
			}
			catch
			{
				Globals.Environment.Logout( true );
			}
		}

		#endregion

		#region UI Validation
		/// <summary>
		/// sFieldName is a resource key for the message, not display text. An iFieldLimit of 0 or
		/// less disables the length check.
		/// </summary>
		public static void CheckTextLength( string sFieldName, string sField, int iFieldLimit, bool bRequired )
		{

			if ( bRequired && sField.Length == 0 )
			{
				throw new FormatException( string.Format(Strings.IS_CURRENTLY_REQUIRED_PLEASE_SUPPLY_A_VALUE_FOR_THIS_FIELD,
					Strings.ResourceManager.GetString( sFieldName ) ) );
			}
			if ( iFieldLimit > 0 && sField.Length > iFieldLimit )
			{
				// The message is given the field name, the limit and the excess, e.g. limit 50
				// with 57 characters gives an excess of 7.
				throw new FormatException( string.Format(Strings.IS_LIMITED_TO_CHARACTERS_PLEASE_SHORTEN_THIS_FIELD_BY ,
					Strings.ResourceManager.GetString( sFieldName ), iFieldLimit, Convert.ToString( sField.Length - iFieldLimit ) ) );
			}
		}

		#endregion
		#region Window Placement

		#region PopUps and Dialogs

		public static void MsgBox( string s )
		{
			// ClientScript registers only one block per type and key, so a second "msgbox"
			// registered on the same page in one request is ignored.
			Globals.Environment._page.ClientScript.RegisterClientScriptBlock( Globals.Environment._page.GetType(),
																"msgbox",
																"<script type='text/javascript' language='javascript'>window.alert('" +
																PrepJavaScriptString( s ) + "');</script>" );

		}

		public static void MsgBox( string s, bool bCloseAfter )
		{
			if ( bCloseAfter )
			{
				// window.close runs after the alert is dismissed; with false this just delegates
				// to the single-argument MsgBox.
				Globals.Environment._page.ClientScript.RegisterClientScriptBlock( Globals.Environment._page.GetType(),
																	"msgbox",
																	"<script type='text/javascript' language='javascript'>window.alert('" +
																	PrepJavaScriptString( s ) + "'); window.close();</script>" );

			}
			else
			{
				Globals.Environment.MsgBox( s );
			}
		}

		public static void MsgBox( string s, string sRedirectToAfter )
		{
			// The redirect target is JavaScript-encoded so it can sit inside the single-quoted
			// location string.
			Globals.Environment._page.ClientScript.RegisterClientScriptBlock( Globals.Environment._page.GetType(),
																"msgbox",
																"<script type='text/javascript' language='javascript'>window.alert('" +
																PrepJavaScriptString( s ) + "'); window.location='" + HttpUtility.JavaScriptStringEncode( sRedirectToAfter ) + "';</script>" );

		}

		public static void Confirm( string sQuestion, string sTrueScript, string sFalseScript )
		{
			// A non-empty sFalseScript is wrapped as an else branch. Both scripts are inserted as
			// raw JavaScript, and the answer is left in the page-level variable retval.
			if ( sFalseScript.Length > 0 )
			{
				sFalseScript = "else{" + sFalseScript + "}";
			}
			Globals.Environment._page.ClientScript.RegisterClientScriptBlock( Globals.Environment._page.GetType(),
																"Confirmation",
																"<script language='javascript'> retval = confirm('" +
																PrepJavaScriptString( sQuestion ) + "'); if(retval==true){ " + sTrueScript +
																" }" + sFalseScript + "</script>" );
		}

		public static void PopupWindow( string sTargetUrl, int width, int height, bool bScrollbars, bool bModal )
		{
			// The modal path calls the page's openModal with a null post action; the other path
			// calls openDialog. The two functions take the scrollbar flag in different argument
			// positions.
			if( bModal )
				Globals.Environment._page.ClientScript.RegisterClientScriptBlock( Globals.Environment._page.GetType(),
											"popup",
											"<script type='text/javascript' language='javascript'>openModal( '" +
											HttpUtility.JavaScriptStringEncode( sTargetUrl ) + "', " + width + ", " + height + ", null, " + bScrollbars.ToString().ToLower() + " );</script>" );
			else
				Globals.Environment._page.ClientScript.RegisterClientScriptBlock( Globals.Environment._page.GetType(),
											"popup",
											"<script type='text/javascript' language='javascript'>openDialog( '" +
											HttpUtility.JavaScriptStringEncode( sTargetUrl ) + "', " + width + ", " + height + ", " + bScrollbars.ToString().ToLower() + ", false );</script>" );
		}
		public static void PopupWindowWithToolbar( string sTargetUrl, int width, int height, bool bScrollbars )
		{
				// Like the non-modal PopupWindow, with an extra trailing true argument to
				// openDialogWithToolbar.
				Globals.Environment._page.ClientScript.RegisterClientScriptBlock( Globals.Environment._page.GetType(),
											"popup",
											"<script type='text/javascript' language='javascript'>openDialogWithToolbar( '" +
											HttpUtility.JavaScriptStringEncode( sTargetUrl ) + "', " + width + ", " + height + ", " + bScrollbars.ToString().ToLower() + ", false, true );</script>" );
		}

		public static void PopupWindowSizable( string sURL )
		{
			// Uses the opener window's own width and height, with the last flag true, unlike the
			// non-modal PopupWindow(string, bool).
			Globals.Environment._page.ClientScript.RegisterClientScriptBlock( Globals.Environment._page.GetType(), "popup",
																"<script language='javascript'>" +
																"openDialog('" + HttpUtility.JavaScriptStringEncode( sURL ) + "', window.width, window.height, true, true);</script>" );
		}

		public static void PopupWindow( string sURL, bool bModal )
		{
			if ( bModal )
			{
				Globals.Environment._page.ClientScript.RegisterClientScriptBlock( Globals.Environment._page.GetType(), "popup",
																	"<script language='javascript'>" +
																	"openModal('" + HttpUtility.JavaScriptStringEncode( sURL ) + "', window.width, window.height, null, true);</script>" );
			}
			else
			{
				Globals.Environment._page.ClientScript.RegisterClientScriptBlock( Globals.Environment._page.GetType(),
																	"popup",
																	"<script language='javascript'>" +
																	"openDialog('" + HttpUtility.JavaScriptStringEncode( sURL ) + "', window.width, window.height, true, false);</script>" );
			}
		}

		/// <summary>
		/// sPostAction is inserted into the openModal call as raw JavaScript, in the slot where
		/// PopupWindow passes null.
		/// </summary>
		public static void PopupModalWindowWithPostAction( string sTargetUrl, int width, int height, bool bScrollbars, string sPostAction )
		{
				Globals.Environment._page.ClientScript.RegisterClientScriptBlock( Globals.Environment._page.GetType(),
											"popup",
											"<script type='text/javascript' language='javascript'>openModal( '" +
											HttpUtility.JavaScriptStringEncode( sTargetUrl ) + "', " + width + ", " + height + ", " + sPostAction + ", " + bScrollbars.ToString().ToLower() + " );</script>" );
		}

		public static string PrepJavaScriptString( string s )
		{
			// Apostrophes become backticks and carriage returns are removed before encoding, so
			// the text fits in a single-quoted alert or confirm literal.
			return HttpUtility.JavaScriptStringEncode( s.Replace( "'", "`" ).Replace( "\r", "" ) );
		}
		#endregion
		#region Page Transfers and Redirects

		public static void Transfer( string sPath )
		{
			// Server.Transfer keeps the browser's URL and runs the target page in the same
			// request; Redirect instead makes the browser request sPath again.
			Globals.Environment.Transfer( sPath, false );
		}

		public static void Redirect( string sPath )
		{
			Globals.Environment.Transfer( sPath, true );
		}

		public static void Redirect( string sPath, string sClosingError )
		{

			// Only registers the client-side ClosingError call; unlike Redirect(string), there is
			// no server-side redirect.
			Globals.Environment._page.ClientScript.RegisterClientScriptBlock( Globals.Environment._page.GetType(),
												"closingerror",
												"<script type='text/javascript' language='javascript'>ClosingError( '" + HttpUtility.JavaScriptStringEncode( sPath ) + "' , '" + Globals.Environment.PrepJavaScriptString( sClosingError ) + "');</script>" );
		}
		private static void Transfer( string sPath, bool bRoundTrip )
		{
			if ( bRoundTrip )
			{
				HttpContext.Current.Response.Clear();
				// The second argument true ends the response through a ThreadAbortException, so
				// code after this call is not reached in a normal request.
				HttpContext.Current.Response.Redirect( sPath, true );
				HttpContext.Current.Response.End();
			}
			else
			{
				HttpContext.Current.Server.Transfer( sPath );
			}
		}
		#endregion
		#region Server Variables

		public static string ApplMDPath
		{
			get { return HttpContext.Current.Request.ServerVariables[ "APPL_MD_PATH" ]; }
		}

		public static string _applicationRootPath;
		public static string ApplicationRootPath
		{
			get
			{
				// Cached in a static field shared by all requests once computed. The trailing
				// slash is removed, so a site at "/" gives "" and "/plogin.aspx" still forms a
				// rooted path.
				if (_applicationRootPath == null)
				{
					_applicationRootPath = HostingEnvironment.ApplicationVirtualPath;
					if (_applicationRootPath.EndsWith("/"))
						_applicationRootPath = _applicationRootPath.Substring(0, _applicationRootPath.Length - 1);
				}
				return _applicationRootPath;
			}
		}

		#endregion

		#region Getting, Updating and Authenticating User
		/// <summary>
		/// Stored per thread, so this flag holds whatever the last OpenPageConnection call on
		/// the request's thread set.
		/// </summary>
		[ThreadStatic]
		private static bool _apiConnection;

		public static void Logout(bool returnToCurrentUrl = false)
		{
			// The session is abandoned first, so all session-backed values are lost for the rest
			// of this user's requests.
			HttpContext.Current.Session.Abandon();
			// For page requests the browser is sent to the login page, with the current URL as
			// returnUrl when requested and readable.
			if (!_apiConnection)
			{
				string currentUrl = "";
				if (returnToCurrentUrl)
				{
					try
					{
						currentUrl = HttpContext.Current.Request.Url.ToString();
					}
					catch (Exception)
					{
						currentUrl = "";
					}
				}
				Redirect(ApplicationRootPath + "/plogin.aspx" + (!string.IsNullOrWhiteSpace(currentUrl) ? "?returnUrl=" + HttpUtility.UrlEncode(currentUrl) : "")  );
			}	
			else
			{
				// For API connections nothing is sent to the client; a logout caused by a missing
				// session value surfaces as UnauthorizedAccessException.
				if (returnToCurrentUrl) throw new System.UnauthorizedAccessException();
			}
		}


		public static void OpenPageConnection( bool apiConnection = false, bool bSystemConnection = false )
		{
			// Set before anything else so that a logout triggered while reading credentials below
			// already knows whether this is an API call.
			_apiConnection = apiConnection;
			try
			{
				// The system database name is a constant, while the company database and
				// credentials come from the session, so InitConnection must have stored them
				// first.
				string dbToUse = bSystemConnection ? dbSystemDatabase : dbDatabase;
				// An already open connection is switched to the target database rather than
				// reopened.
				if ( Connection.IsOpen() )
				{
					Connection.ChangeDatabase( dbToUse );
				}
				else
				{
					Connection.OpenConnection( dbServer, dbToUse, dbUserID, dbPassword, "RemoteTech" );
				}
			}
			catch ( UnauthorizedAccessException )
			{
				throw;
			}
			catch ( ThreadAbortException )
			{
				throw;
			}
			catch ( Exception ex )
			{
				throw new ApplicationException( string.Format(Strings.UNABLE_TO_OPEN_DATABASE_CONNECTION , ex.Message ) );
			}
		}

		public static void ClosePageConnection()
		{
			try
			{
				Connection.CloseConnection();
			}
			catch ( Exception ex )
			{
				// Failures while closing are wrapped with the same message format used for
				// opening.
				throw new ApplicationException( string.Format(Strings.UNABLE_TO_OPEN_DATABASE_CONNECTION , ex.Message ) );
			}
		}

		public static void GetDBAuthInfo( out string sUser, out string sPassword, out string sServer )
		{
			// Server and user come straight from appSettings; the password is read from
			// "SqlPassword" and passed through SimpleCrypt with false before it is returned.
			sServer = ConfigurationManager.AppSettings[ "SqlServer" ];
			sUser = ConfigurationManager.AppSettings[ "SqlUser" ];
			sPassword = "";
			if ( string.IsNullOrWhiteSpace( sPassword ) )
			{
				sPassword = ConfigurationManager.AppSettings[ "SqlPassword" ];
				sPassword = TA.Core.Utils.Crypt.Tools.SimpleCrypt( sPassword, false );
			}
		}

		private static string ConnectionString( string UserID, string Password, string DatabaseName, string Server )
		{
			// Pooling is disabled, and the credentials and names are inserted as given, in the
			// order user, password, catalog, server.
			return string.Format( "Pooling=false;Application Name=RTServer;User ID={0};Password={1};Initial Catalog={2};Data Source={3};", 
				UserID, Password, DatabaseName, Server );
		}

		private static string GetCompanyDB( string sCompany, string dbUserID, string dbPassword, string Server )
		{
			try
			{
				SQLString sql = new SQLString();

				// CoCompanies in the CoSystem database maps a company ID to its database name; the
				// connection is left switched to that database on success.
				sql.Append( "SELECT DBName FROM CoCompanies WHERE CompanyID=[@Company]" );
				sql.addString( "@Company", sCompany );
				Connection.ChangeDatabase( "CoSystem" );
				string dbDatabase = Connection.GetSingleDBValueString( sql.getSQLString() );
				Connection.ChangeDatabase(dbDatabase);
				return dbDatabase;

			}
			catch
			{
				// Any failure, including an unknown company, is reported with the same
				// company-specific message and no inner exception.
				throw new ApplicationException( string.Format(Strings.FAILED_TO_OBTAIN_COMPANY_DATABASE_FOR_COMPANY , sCompany ) );
			}
		}

		private static void CheckPassword( string sUserID, string sPassword )
		{
			bool bRequireLoginPasswordChange = false;
			bool bPasswordIsExpired = false;

			try
			{
				//  get password information for this user...
				SQLString sql = new SQLString();
				// Reads the password-change flag, the expiration date and the database server's
				// own clock, so expiry is judged by the database time, not the web server's.
				sql.Append("\nSELECT\n" +
							"    u.RequireLoginPasswordChange,\n" +
							"    u.PasswordExpirationDate,\n" +
							"    GETDATE() AS Now\n" +
							"FROM CoUsers u"
				);
				// For users other than "admin" (compared case-insensitively), the inner joins
				// require an active agent and an active technician; otherwise no row comes back
				// and the login is refused.
				if (sUserID.ToLower() != "admin")
				{
					sql.Append(" INNER JOIN SHAgents a ON u.UserID = a.UserID AND a.Active = 1");
					sql.Append(" INNER JOIN SCTechnicians t ON a.AgentID = t.TechnicianID AND t.Active = 1");
				}

				sql.Append(" WHERE u.UserID = [@UserID] AND u.Active = 1");
				sql.addString("@UserID", sUserID);

				OpenPageConnection();
				Results rs;
				if (Connection.ExecuteSQLStringWithRs(sql, out rs))
				{
					bRequireLoginPasswordChange = rs.NZFieldValueBool("RequireLoginPasswordChange");
					DateTime dPasswordExpirationDate = rs.NZFieldValueDateTime("PasswordExpirationDate");
					DateTime dNow = rs.NZFieldValueDateTime("Now");

					// A null expiration date means the password never expires; otherwise it has
					// expired once the database clock has passed that date.
					bPasswordIsExpired = (dPasswordExpirationDate != Basic.DateNull && dNow > dPasswordExpirationDate);
				}
				else
				{
					throw new ApplicationException(Strings.AHTHENTICIAN_ERROR_THE_USER_AND_PASSWORD_COMBINATION);
				}
				Connection.CloseResults(rs);
			}
			catch (Exception)
			{
				// Every failure in this block, including connection errors, becomes the same
				// generic authentication message.
				throw new ApplicationException(Strings.AHTHENTICIAN_ERROR_THE_USER_AND_PASSWORD_COMBINATION);
			}
			finally
			{
				ClosePageConnection();
			}

			// The password itself is checked here, against the protected-data store. This happens
			// after the account query, so both checks must pass.
			if (!DGProtectedData.Instance.TestValue(DGProtectedData.RequestContext.other, sUserID, DGProtectedDataValue.enmCategory.Generic, sUserID, sPassword))
			{
				throw new ApplicationException(RT.Localization.Strings.AHTHENTICIAN_ERROR_THE_USER_AND_PASSWORD_COMBINATION);
			}
			SQLString clearSql = new SQLString();
			// A successful check resets the failure counter for this user in the "other" context
			// and re-enables the account from now.
			clearSql.Append("UPDATE ProtectedDataFailures SET EnabledAfter = GETDATE(), FailCount = 0 WHERE Name = [@UserID] AND Context = 'other'");
			clearSql.addString("@UserID", sUserID);
			Connection.ExecuteSQLString(clearSql);

			//  if required, throw exception to let caller know 
			if (bRequireLoginPasswordChange || bPasswordIsExpired)
			{
				throw new DG.Exceptions.UserPasswordChangeRequiredException(RT.Localization.Strings.A_PASSWORD_CHANGE_IS_REQUIRED);
			}
		}

		private static void UpdateUserPass( string sUserID, string sPassword )
		{
			bool bEnforceStrongPassword = false;
			bool bRequireStrongPassword = false;
			
			try
			{
				Command cmd = new Command();
				// Reads the global Config\EnforceStrongPassword registry value. A failed call or
				// any value other than "1" counts as not enforced.
				cmd.SetProcedure("Co_GetRegValue", 5);
				cmd.AddID("@vi_ParentID", 0);
				cmd.AddString("@vs_SubKey", "Config", 255);
				cmd.AddString("@vs_Name", "EnforceStrongPassword", 50);
				cmd.AddString("@rs_Type", "", 2, Command.ParameterDirection.Output);
				cmd.AddString("@rs_Value", "", 255, Command.ParameterDirection.Output);
				Connection.ExecuteCommand(cmd);
				bEnforceStrongPassword = "1" == cmd.NZParameterString( "@rs_Value" );
			}
			catch
			{
				bEnforceStrongPassword = false;
			}

			// The per-user RequireStrongPassword flag is consulted only when the global setting is
			// off; either one turns on ValidatePassword.
			if ( !bEnforceStrongPassword )
			{
				SQLString sql = new SQLString();
				sql.Append( "SELECT RequireStrongPassword FROM CoUsers WHERE UserID = [@UserID]" );
				sql.addString( "@UserID", sUserID );
				bRequireStrongPassword = Connection.GetSingleDBValueNZBool( sql.getSQLString() );
			}

			if ( ( bEnforceStrongPassword || bRequireStrongPassword ) && !ValidatePassword( sPassword ) )
			{
				throw new DG.Exceptions.InformationalException( Strings.THE_PASSWORD_DOES_NOTES_MEET_THE_COMPLEXITY_REQUIREMENTS );
			}


			//  save to protected data
			DGProtectedData.Instance.Set(new DGProtectedDataValue(DGProtectedDataValue.enmCategory.Generic, sUserID, ProtectedDataValue.enmType.Password, sPassword));

			//  scrub password for the old hashmethod
			sPassword = TA.Core.Utils.Crypt.Tools.SimpleCrypt( 1, sPassword, sUserID.Trim().ToUpper(), true );

			//  clear the change requirement and reset the expiration date
			SQLStatement sta = new SQLStatement( "CoUsers" );
			sta.addBool("RequireLoginPasswordChange", false);
			// The expiration is computed in SQL: with PasswordAgeLimitDays 90 it becomes 90 days
			// after the database's now, and with 0 or NULL it is cleared.
			sta.addPreparedString("PasswordExpirationDate", "(CASE WHEN ISNULL(PasswordAgeLimitDays,0) > 0 THEN DATEADD(d, PasswordAgeLimitDays, GETDATE()) ELSE NULL END)");
			// Only an active user row is updated.
			sta.Where.Append( "Active = 1 AND UserID = [@UserID]" );
			sta.Where.addString( "@UserID", sUserID );
			Connection.ExecuteStatement( sta, SQLStatement.StatementType.Update );
		}

		private static bool ValidatePassword( string sPassword )
		{
			bool retVal = false;
			bool bRequiredValuesMet = false;
			int iReqMask = 0;
			int len = sPassword.Length;
			byte[] pwdByte = Encoding.Unicode.GetBytes( sPassword );

			// Only 8 to 128 characters are accepted. Each UTF-16 code unit takes two bytes, and
			// only the low byte at each even index is checked.
			if ( len > 7 && len < 129 )
			{
				len = ( len - 1 ) * 2; // double for unicode, -1 for 0 base
				// A single character outside the allowed classes fails the whole password, even
				// after the class requirement has been met.
				for ( int i = 0; i <= len; i += 2 )
				{
					if ( !CharacterOK( pwdByte[ i ], ref iReqMask, ref bRequiredValuesMet ) )
					{
						retVal = false;
						break;
					}
					if ( bRequiredValuesMet )
					{
						retVal = true;
					}
				}
			}
			return retVal;
		}

		/// <summary>
		/// Each call ORs a class bit into the running mask: 1 digit, 2 upper case, 4 lower case, 8
		/// the characters '#', '$', '%' and '&amp;'. Any other character returns false.
		/// </summary>
		private static bool CharacterOK( int iChar, ref int iReqMask, ref bool HaveMetAll )
		{
			bool bOK = false;
			HaveMetAll = false;
			bOK = true;
			if ( iChar > 47 && iChar < 58 )
			{ // number
				iReqMask = iReqMask | 1;
			}
			else if ( iChar > 64 && iChar < 91 )
			{ // upper alpha
				iReqMask = iReqMask | 2;
			}
			else if ( iChar > 96 && iChar < 123 )
			{ // lower alpha
				iReqMask = iReqMask | 4;
			}
			else if ( iChar > 34 && iChar < 39 )
			{ // special
				iReqMask = iReqMask | 8;
			}
			else
			{
				bOK = false;
			}

			// The requirement is met when at least three classes are present: 7 is 1+2+4, 11 is
			// 8+2+1, 13 is 8+4+1, 14 is 8+4+2 and 15 is all four. For example, "abcDEF12" reaches
			// 7 and passes.
			if ( iReqMask > 12 || iReqMask == 11 || iReqMask == 7 )
			{
				HaveMetAll = true;
			}
			return bOK;
		}

		public static void UpdateUserPassword( string sUserID, string sOldPassword, string sNewPassword )
		{
			// Identical old and new passwords are rejected before any database work.
			if ( sOldPassword != sNewPassword )
			{
				try
				{
					// The old password must verify; a pending forced change still counts as a
					// valid old password.
					CheckPassword(sUserID, sOldPassword);
				}
				catch (DG.Exceptions.UserPasswordChangeRequiredException)
				{
					//  if both of these passwords are valid, then this is not a forgotten password situation,
					//  it is just a forced change.
				}
				catch ( Exception )
				{
					// Any other verification failure becomes a single "password not valid" error,
					// without the original exception.
					throw new ApplicationException( Strings.THE_PASSWORD_IS_NOT_VALID );
				}

				UpdateUserPass(sUserID, sNewPassword);
			}
			else
			{
				throw new DG.Exceptions.InformationalException( Strings.OLD_PASSWORD_AND_NEW_PASSWORD_MUST_BE_DIFFERENT );
			}
		}


		public static void CheckLicense( string sUserID, string sUniqueID, string sClientType )
		{
			// Every identifier is upper-cased before the lease check; the company and database
			// come from the session, so InitConnection must already have stored them.
			if ( !LicenseManager.ValidateLease( sUserID.ToUpper(), Feature.Base, sUniqueID, Globals.Environment.Company.ToUpper(), Globals.Environment.dbDatabase.ToUpper(), sClientType.ToUpper() ) )
			{
				throw new ApplicationException( string.Format( Strings.ACCESS_DENIED_FOR_X_USER_Y, "RemoteTech", sUserID ) );
			}
		}

		/// <summary>
		/// Reports failure through the return value and sReason instead of throwing. A password
		/// that needs changing still returns true, with bPasswordChangeRequired set.
		/// </summary>
		public static bool AuthenticateLicense( string sUserID, string sPasswordHash, string sUniqueID, string sClientType, bool bCheckLicense, out string sReason, out string sAgentName , out int iAgentID, out bool bPasswordChangeRequired)
		{
			bool bOk = true;
			bPasswordChangeRequired = false;
			sReason = "";
			sAgentName = "";
			iAgentID = 0;
			try
			{
				try
				{
					CheckPassword(sUserID, sPasswordHash);
				}
				catch (DG.Exceptions.UserPasswordChangeRequiredException)
				{
					bPasswordChangeRequired = true;
				}

				// The "admin" user skips both the licence check and the agent lookup, so iAgentID
				// stays 0 and sAgentName stays empty.
				if (sUserID.ToLower() == "admin")
				{
					return true;
				}
				if ( bCheckLicense )
				{
					CheckLicense( sUserID, sUniqueID, sClientType );
				}

				try
				{
					// Get Agent ID
					OpenPageConnection();
					SQLString sql = new SQLString();
					sql.Append( "SELECT AgentID FROM SHAgents WHERE UserID = [@UserID] AND Active = 1" );
					sql.addString( "@UserID", sUserID );
					// The agent ID is resolved first, and the display name is then read by that
					// ID.
					iAgentID = Connection.GetSingleDBValueInt( sql.getSQLString() );
					// Get AgentName
					sql.Reset();
					sql.Append( "SELECT PrefName FROM SHAgents WHERE AgentID = [@AgentID]" );
					sql.addInt( "@AgentID", iAgentID );
					sAgentName = Connection.GetSingleDBValueString( sql.getSQLString() );
				}
				catch
				{
					throw new ApplicationException( string.Format( Strings.UNABLE_TO_LOOK_UP_DETAILS_FOR_USER_X , sUserID ) );
				}
				finally
				{
					ClosePageConnection();
				}
			}
			catch ( Exception ex )
			{
				// Any exception from the steps above, including the licence denial, ends up as the
				// reason text.
				sReason = ex.Message;
				bOk = false;
			}
			return bOk;
		}
		#endregion
		public static void InitConnection( string sCompany )
		{
			string user;
			string pass;
			string server;

			// The first connection goes to the system database using the credentials from the
			// configuration file, not the session.
			Globals.Environment.GetDBAuthInfo( out user, out pass, out server );

			Connection.OpenConnection( server, Globals.Environment.dbSystemDatabase, user, pass, "RemoteTech" );
			// An empty company leaves the connection on the system database and stores nothing in
			// the session.
			if ( sCompany != "" )
			{
				string database = Globals.Environment.GetCompanyDB( sCompany, user, pass, server );

				// The lookup connection is closed before the session values are written, then a
				// new connection is opened directly on the company database.
				Connection.CloseConnection();

				// store session items for this user
				Globals.Environment.putInSession( "Company", sCompany );
				Globals.Environment.putInSession( "dbDatabase", database );
				Globals.Environment.putInSession( "dbUserID", user );
				Globals.Environment.putInSession( "dbPassword", pass );
				Globals.Environment.putInSession( "dbServer", server );

				try
				{
					Connection.OpenConnection( server, database, user, pass, "RemoteTech" );
				}
				catch ( Exception ex )
				{
					throw new ApplicationException( string.Format(Strings.UNABLE_TO_OPEN_DATABASE_CONNECTION , ex.Message ) );
				}

			}
		}

        public static void ValidateAppVersion()
        {
            ApplicationVersionCheck appVersionCheck = new ApplicationVersionCheck();
            string sPassword = String.Empty;
          
            sPassword = "";
            if ( string.IsNullOrWhiteSpace( sPassword ) )
            {
                sPassword = ConfigurationManager.AppSettings[ "SqlPassword" ];
                sPassword = TA.Core.Utils.Crypt.Tools.SimpleCrypt( sPassword, false );
            }

            string sEaVersion = String.Empty;
            // Server, database and user come from the session without the logout fallback, so a
            // missing value throws ApplicationException; the password is taken from configuration
            // again.
            string connectionString = appVersionCheck.GetConnectionString((String)getFromSession("dbServer", false),
                                                                          (String)getFromSession("dbDatabase", false),
                                                                          (String)getFromSession("dbUserID", false), 
                                                                          sPassword, 
                                                                          "RemoteTech");
            // Only the assembly's major and minor numbers are sent to the compatibility check.
            Version version = new Version(AssemblyInfo.AssemblyVersion_Major, AssemblyInfo.AssemblyVersion_Minor);
            if (!appVersionCheck.CheckCompatibility(ApplicationCompliance.ApplicationVersionCheck.AppNames.RemoteTechServer,
                                                    version,
                                                    connectionString).IsCompatible)
            {
                // An incompatible result clears the stored value before throwing, so the next read
                // of EaVersion runs the check again.
                EaVersion = null;
                throw new ApplicationException(String.Format(RT.Localization.Strings.THIS_VERSION_OF_X_IS_NOT_COMPATIBLE_WITH_PRIROREL_VERSION_X, "RemoteTech", sEaVersion));
            }

            EaVersion = sEaVersion;
        }

        public static string EaVersion
        {
            get
            {
                // Read through the logout-on-missing path; a blank stored value triggers
                // ValidateAppVersion, and the value is read again afterwards.
                var ret = ( string )getFromSession( "EaVersion" );
                if( string.IsNullOrWhiteSpace( ret ) ) 
                {
                    Globals.Environment.ValidateAppVersion();
                    ret = ( string )getFromSession( "EaVersion" );
                }
                return( ret );
            }

            private set
            {
                Globals.Environment.putInSession( "EaVersion" , value );
            }
        }
		public static int HomeCurrencyID
		{
			get
			{
				// The first read goes straight to the session, so a missing value loads the
				// currency data instead of logging out. If it is still missing after loading, the
				// user is logged out.
				object obj = HttpContext.Current.Session[ "HomeCurrencyID" ];
				if ( obj == null )
				{
					Globals.Environment.SystemLoadCurrencyData();
					obj = getFromSession( "HomeCurrencyID" );
				}

				return ( int )obj;
			}
			set { putInSession( "HomeCurrencyID", value ); }
		}
		public static int HomeMinorUnits
		{
			get
			{
				object obj = HttpContext.Current.Session[ "HomeMinorUnits" ];
				if ( obj == null )
				{
					Globals.Environment.SystemLoadCurrencyData();
					obj = getFromSession( "HomeMinorUnits" );
				}

				return ( int )obj;
			}
			set { Globals.Environment.putInSession( "HomeMinorUnits", value ); }
		}
		public static string HomeCurrency
		{
			get
			{
				object obj = HttpContext.Current.Session[ "HomeCurrency" ];
				if ( obj == null )
				{
					Globals.Environment.SystemLoadCurrencyData();
					obj = getFromSession( "HomeCurrency" );
				}

				return ( string )obj;
			}
			set { putInSession( "HomeCurrency", value ); }
		}
		public static string HomeSymbol
		{
			get
			{
				object obj = HttpContext.Current.Session[ "HomeSymbol" ];
				if ( obj == null )
				{
					Globals.Environment.SystemLoadCurrencyData();
					obj = getFromSession( "HomeSymbol" );
				}

				return ( string )obj;
			}
			set { putInSession( "HomeSymbol", value ); }
		}

		private static void SystemLoadCurrencyData()
		{
			Results rs = null;
			Command cmd = new Command();
			// Always loads currency ID 1, with the user's culture name as the language, and fills
			// all four home-currency session values from the first row.
			cmd.SetProcedure( "RT_GetCurrencyByCurrencyID" );
			cmd.AddID( "@CurrencyID", 1 );
			cmd.AddString( "@UserLanguage", Globals.Environment.UserCultureName );

			// When the procedure returns no row nothing is stored, and the getters that called
			// this then log the user out.
			if( Connection.ExecuteCommandWithRs( cmd, out rs ) ) 
			{
				Globals.Environment.HomeCurrencyID = rs.FieldValueInt( "CurrencyID" );
				Globals.Environment.HomeSymbol     = rs.FieldValueString( "CurrencySymbol" );
				Globals.Environment.HomeCurrency   = rs.FieldValueString( "Currency" );
				Globals.Environment.HomeMinorUnits = rs.FieldValueInt( "MinorUnits" );
			}
		}

		public static string Company
		{
			get { return ( string )getFromSession( "Company" ); }
		}

		public static string Database
		{
			// Unlike dbDatabase, this uses the non-logout path, so a missing value throws
			// ApplicationException instead of ending the session.
			get { return ( string )getFromSession( "dbDatabase", false ); }
		}

		internal static string dbSystemDatabase
		{
			// Fixed name of the system database; GetCompanyDB also switches to the same name
			// directly.
			get { return "CoSystem"; }
		}

		internal static string dbDatabase
		{
			get { return ( string )getFromSession( "dbDatabase" ); }
		}

		internal static string dbUserID
		{
			get { return ( string )getFromSession( "dbUserID" ); }
		}

		internal static string dbPassword
		{
			get { return ( string )getFromSession( "dbPassword" ); }
		}

		internal static string dbServer
		{
			get { return ( string )getFromSession( "dbServer" ); }
		}

		public static string ClientPlatform
		{
			get
			{
				try
				{
					// Kept in HttpContext.Items, so it lasts only for the current request; a
					// missing key reads as null, and an access failure reads as "".
					return ( string )HttpContext.Current.Items[ "ClientPlatform" ];
				}
				catch
				{
					return "";
				}
			}
			// Items.Add throws if the key was already set earlier in the same request.
			set { HttpContext.Current.Items.Add( "ClientPlatform", value ); }
		}

		public static string User
		{
			get { return ( string )Globals.Environment.getFromSession( "User" ); }
			set { Globals.Environment.putInSession( "User", value ); }
		}

		public static int AgentID
		{
			get { return ( int )Globals.Environment.getFromSession( "AgentID" ); }
			set { Globals.Environment.putInSession( "AgentID", value ); }
		}

		private static string _sRemoteInfo
		{
			get { return ( string )Globals.Environment.getFromSession( "_sRemoteInfo" ); }
			set { Globals.Environment.putInSession( "_sRemoteInfo", value ); }
		}

		public static void SetRemoteInfo( string sRemoteInfo )
		{
			WebApp.Crypt.EaEncryptors.RijndaelEncryptor dec = new WebApp.Crypt.EaEncryptors.RijndaelEncryptor( "REMOTE_INFO_KEY_PLACEHOLDER" );
			// The incoming value is decrypted with a Rijndael encryptor built from a fixed key
			// string; only the decrypted text is kept in the session.
			sRemoteInfo = dec.Decrypt( sRemoteInfo );

			_sRemoteInfo = sRemoteInfo;
		}

		public static string GetFromRemoteInfo( string sItem )
		{
			System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
			// With a null resolver, external resources referenced by the XML are not fetched
			// during parsing.
			doc.XmlResolver = null;
			doc.InnerXml = _sRemoteInfo;

			// sItem is an XPath evaluated against the first child of the document; the result is
			// the first attribute's value of the first match. No match makes the dereference
			// throw.
			return doc.FirstChild.SelectNodes( sItem ).Item( 0 ).Attributes.Item( 0 ).Value;
		}
		#region PDA Handling
		/// <summary>
		/// Each flag is computed once from a lower-cased User-Agent substring and then cached in
		/// the session under its own key.
		/// </summary>
		public class PDA
		{

			public static bool IsPalm
			{
				get
				{
					bool bRetVal;
					try
					{
						// Errors while reading the session are ignored here, and the flag is
						// recomputed from the request.
						object val = HttpContext.Current.Session[ "IsPalm" ];
						if ( val != null )
						{
							return ( bool )val;
						}
					}
					catch
					{
					}
					bRetVal = HttpContext.Current.Request.ServerVariables[ "HTTP_USER_AGENT" ].ToLower().Contains( "palm" );
					// Stored through putInSession, so a failed write logs the user out.
					Globals.Environment.putInSession( "IsPalm", bRetVal );
					return bRetVal;
				}
			}

			public static bool IsWindowsMobile
			{
				get
				{
					bool bRetVal;
					try
					{
						object val = HttpContext.Current.Session[ "IsWindowsMobile" ];
						if ( val != null )
						{
							return ( bool )val;
						}
					}
					catch
					{
					}
					bRetVal = HttpContext.Current.Request.ServerVariables[ "HTTP_USER_AGENT" ].ToLower().Contains( "ppc" );
					Globals.Environment.putInSession( "IsWindowsMobile", bRetVal );
					return bRetVal;
				}
			}

			public static bool IsMobileDevice
			{
				// The || short-circuits, so once one check is true the later flags are not
				// computed or cached for that call.
				get { return IsBlackberry || IsPalm || IsWindowsMobile; }
			}
			public static bool IsBlackberry
			{
				get
				{
					bool bRetVal;
					try
					{
						object val = HttpContext.Current.Session[ "IsBlackBerry" ];
						if ( val != null )
						{
							return ( bool )val;
						}
					}
					catch
					{
					}
					bRetVal = HttpContext.Current.Request.ServerVariables[ "HTTP_USER_AGENT" ].ToLower().Contains( "blackberry" );
					Globals.Environment.putInSession( "IsBlackBerry", bRetVal );
					return bRetVal;
				}
			}

			public static bool IsMOTOQ
			{
				get
				{
					bool bRetVal;
					try
					{
						object val = HttpContext.Current.Session[ "IsMOTOQ" ];
						if ( val != null )
						{
							return ( bool )val;
						}
					}
					catch
					{
					}
					// Same pattern as the other flags, matching "motoq"; IsMobileDevice does not
					// include this flag.
					bRetVal = HttpContext.Current.Request.ServerVariables[ "HTTP_USER_AGENT" ].ToLower().Contains( "motoq" );
					Globals.Environment.putInSession( "IsMOTOQ", bRetVal );
					return bRetVal;
				}
			}

			#endregion
		}
		#endregion
		#endregion
	}
}
