using System;
using System.Web;
using System.Web.SessionState;
using System.Drawing;
//
using RT.Localization;


namespace Globals
{
	public class Constants
	{
		/// <summary>
		/// Display name for this product.
		/// </summary>
		public const string REMOTESERVICEMANAGER_PRODUCT_NAME = "Remote Service Manager";

		/// <summary>
		/// Product short name for this product.
		/// </summary>
		public const string REMOTESERVICEMANAGER_PRODUCT_SHORTNAME = "RSM";

		/// <summary>
		/// Maximum 1=32bit signed integer (2^31)-1
		/// </summary>
		public const int MAXINT = 2147483647;
		

		/// <summary>
		/// this is the "off" color for labels.
		/// </summary>
		public static Color greyedText = Color.FromArgb(0x969696);


		/// <summary>
		/// This is static readonly rather than const because string.Format runs at type
		/// initialization, so the localized text is fixed by the culture active at first access.
		/// </summary>
		public static readonly string RTCallType = string.Format(Strings.CALL_ENTERED_VIA_X, "RemoteTech");

		/// <summary>
		/// Call History Types
		/// these numbers are replicated in the define constant fields of table
		/// </summary>
		public enum CallEventHistoryEntryTypes
		{
			/// <summary>
			/// These values must match the constants kept in the database table; renumbering here
			/// alone breaks the mapping to stored history rows.
			/// </summary>
			CREATE = 1,
			EDIT = 2,
			SCHEDULE = 3,
			DISPATCH = 4,
			REASSIGN = 5,
			CANCEL = 6,
			SET_RELEASE_HOLD = 7,
			SEND_TXT_MSG = 8,
			MARK_COMPLETE = 9,
			MARK_PENDING = 10,
			RT_CHECKOUT = 11,
			RT_CHECKIN = 12,
			RT_SYNCH = 13,
			ARRIVAL = 14,
			INVOICED = 15,
			INVOICE_VOIDED = 16,
			SEND_EMAIL = 17,
			COMPLETION_ERROR_SKIPPED = 18,
		}

		
		/// <summary>
		/// this is a list of the hold codes to disable display of customer owned equipment fields
		/// </summary>
		public enum HoldCodes
		{
			CH = 1,
			WP = 2,
			WAuth = 3,
			BADSYNCH = 4,
			PA = 5
		}
		
		public enum InvoiceRequestMethod
			{ 
			/// <summary>
			/// There is no member with value 1, so casting 1 or 0 gives an undefined method.
			/// </summary>
			Email = 2, 
			Fax = 3
		}

		public enum InvoiceRequestStatus
		{
			/// <summary>
			/// None = 0 is what an unset field of this type holds by default.
			/// </summary>
			None = 0,
			Pending = 1, 
			Failed = 2,
			Successful = 3
		}


		// Usage status codes
		public enum UsageStatusCodes
		{
			// These values specify the wh_adj_rsn.usag_code value for the particular type:
			USED = 1,
			NEEDED = 2,
			PENDING = 3
		}

		// Delivery Methods values
		public enum DeliveryMethods
		{
			/// <summary>
			/// NONE = 0 is the default value, so an unset delivery method reads as NONE.
			/// </summary>
			NONE = 0,
			PICKUP = 1,
			SHIPTOCUSTOMER = 2,
			SHIPTTOTECHNICIAN = 3
		}

		/// <summary>
		/// used to distinguish which order types custom list customizations to show.
		/// </summary>
		public enum NoteEntities : int
		{
			/// <summary>
			/// NotSet = 0 is the default value, so an uninitialized field reads as NotSet.
			/// </summary>
			NotSet = 0,
			Call = 1,
			WorkOrder = 2,
			Equipment = 3,
			Model = 4,
			Make = 5,
			Customer = 6,
			CallerContact = 7,
			Contract = 8,
			Technician = 9,
		}
		
		/// <summary>
		/// defines constants to be used as fields for GetInfo/SetInfo statements
		/// to retrieve/save permissions for "toggling" (generally toolbar features that are available to a user,
		/// but can be turned "on" and "off"
		/// </summary>
		public enum RTFeatures : int
		{
			/// <summary>
			/// These numbers are saved and read back through GetInfo/SetInfo, so existing values
			/// must never change. Gaps such as 14, 27, 28, 32, 33 and 43 stay unused so old stored
			/// rights are not misread.
			/// </summary>
			NotSet = 0,
			AllowLaborEdit = 1,     
			PopupOdometers = 2,     
			AllowCallCreate = 3,    
			ShowCallType = 4,       
			AllowFieldTransfer = 5,	
			AllowLinkedPartsDelete = 6,	
			AllowLiveMeterForce = 7,
			ShowMeterCredits = 8,
			ShowLastMeter = 9,
			AllowCallReassignment = 10,
			AllowNonManagerCallSearch = 11,
			AllowLocationRemarksEdit = 12,
			AllowEquipmentReplace = 13,
			AllowInventoryRequests = 15,
			AllowWHTransfers = 16,
			AllowEquipmentSwap = 17,
			SortCallsByCallOrder = 18,
			AllowCustomerOnSiteWHTransfers = 19,
			ShowAvgMonthlyVolumeInfo = 20,
			UseCustomListConfig = 21,
			RTAdministrator = 22,
			ShowCallNotes = 23,
			AllowDescriptionEdit = 24,
			AllowReceivedTimeEdit = 25,
			AllowUnknownEquipment = 26,
			RequireCompleteSwaps = 29,
			CompletionOptions = 30,
			EmailSettings = 31,
																			// 32 not used - was SupportEquipmentlessCallDeletion, removed due to 3.8 functional change
			AllowUnknownMaterials = 34,
			ShowItemPrices = 35,
			AllowIPAddressEdit = 36,
			AllowMACAddressEdit = 37,
			ExtendedWarehouseSupport = 38,
			ExtendedInventorySupport = 39,									//     25401
			ShowPMInformation = 40,											//     29608
			AllowAssists = 41,												//     29250
			AllowTimeEntry = 42,											//     29149
			LCOverrides_OnHoldCodes = 44,
			LineDescriptionEdit = 45,
			LineNotesEdit = 46,
			AdvancedLaborOptions = 47,
			BypassMeterReadingRequirement = 48,
			AllowGroupView = 49,
			AllowQuickLabor = 50,
			LCOverrides_CallTypes = 51,
			AllowCallTypeChange = 52,
			BarcodingSupport = 53,
			AllowAttachments = 54,
			EnumerateMissingRights = 55,
			SendTextMessages = 56,
			RemoteTech = 57,												// the technician interface itself; cannot be switched off globally
			EquipmentAutomation = 58,
			PrintActivitiesTimesheet = 59,									// SQLProcedure, AttachmentTemplate of the time sheet PDF
			ShowDetWithRlp = 60,
			ShowDirections = 61,
			ShowPosturePic = 62,
		}

		/// <summary>
		/// Flags enum: Push and Pull are separate bits, so Push | Pull = 3 grants both directions,
		/// and None = 0 means neither.
		/// </summary>
		[Flags]
		public enum ReassignmentMode : int
		{
			None	= 0x0000,
			//
			Push	= 0x0001,
			Pull	= 0x0002,
			User	= 0x0004,
		}

		/// <summary>
		/// Stipulate if the completion page should present partial labor warning
		/// Completion cannot continue if partial labor exists.
		/// </summary>
		public enum PartialLaborOptions
		{
		  /// <summary>
		  /// No explicit values, so Ignore = 0, Complete = 1, ReplaceWithTimeEntry = 2, Remove = 3.
		  /// Inserting a member shifts every later number, and Ignore is the default value.
		  /// </summary>
		  Ignore,
		  Complete,
		  ReplaceWithTimeEntry,
		  Remove
		}

		public enum VerificationEvent : int
		{
			/// <summary>
			/// NotSet = 0 is the default value, so an uninitialized field reads as NotSet.
			/// </summary>
			NotSet = 0,
			Completion = 1,
			Reschedule = 2,
			Arrival = 3,
			Manual = 4,
		}

		/// <summary>
		/// Option names (RTFeatureOptions.Name) read with Configuration.GetOption.
		/// </summary>
		public static class RTOptions
		{
			public const string Enabled = "Enabled";
			public const string AllowPreOrder = "AllowPreOrder";
			public const string OverAllocationWarning = "OverAllocationWarning";
		}

		/// <summary>
		/// Values of the on/off options (RTFeatureOptions.Value).
		/// </summary>
		public static class RTOptionValues
		{
			public const string Yes = "1";
			public const string No = "0";
		}

	}
}
