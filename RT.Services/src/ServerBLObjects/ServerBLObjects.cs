/*
 * Plain data holders for pay periods, activity codes, sales reps, time cards and their entries,
 * best-fit times and business hours, plus the status code strings for service calls. The only
 * computed member is PayPeriod.Description, which formats the period's date range in the user's
 * culture.
 */
using System;
using Globals;

namespace prirorel.ServerBLObjects
{
	#region PayPeriod
	public class PayPeriod
	{
		public int		PayPeriodID;
		public DateTime	PayFromDate;
		public DateTime	PayToDate;
		public bool		Active;
		public string	Description
		{
			// Rebuilt on each read from the two dates, using the short date pattern "d" of
			// Globals.Environment.UserCulture joined by " - ". It therefore reflects any later
			// change to either date, and it cannot be set.
			get{ return this.PayFromDate.ToString("d", Globals.Environment.UserCulture) + " - " + this.PayToDate.ToString("d", Globals.Environment.UserCulture); }
		}
	}
	#endregion

	#region ActivityCode
	public class ActivityCode
	{
		public int		ActivityCodeID;
		public string	Code;
		public string	Description;
		public bool		Active;
		public bool		RequireCustomer;
		public bool		RequireSalesRep;
		public bool		RequireDescription;
	}
	#endregion

	#region SalesRep
	public class SalesRep
	{
		public int		SalesRepID;
		public string	Code;
		public string	PrefFullName;
		public bool		Active;
	}
	#endregion

	#region TimeCard
	public class TimeCard
	{
		public int		TimeCardID;
		public string	Description;
		public string	Status;
		public DateTime PayFromDate;
		public DateTime PayToDate;
	}
	#endregion

	#region TimeCardDetail
	public class TimeCardDetail
	{
		public string	TCStringEntryID;
		public int		TCEntryID;
		public string	TCEntryType;
		public int		ActivityCodeID;
		public DateTime TimeIn;
		public DateTime TimeOut;
		public string	Description;
		public int		SalesRepID;
		public int		CustomerID;
		public string	CustomerNumber;
	}
	#endregion

	#region BestFitTime
	public class BestFitTime  {

		public DateTime TimeIn;
		public DateTime TimeOut;
    }
    #endregion

    #region BusinessHours
    public class BusinessHours
    {
		public DateTime BusinessBegins;
		public DateTime BusinessEnds;
		public string	Description;
		public bool		Holiday;
		public bool		Workday;
    }
    #endregion

	#region Job
	/// <summary>
	/// The codes stored in SCCalls.Status.
	/// </summary>
	public static class Job
	{
		public const string	CALLSTATUSCODE_P	= "P";		// pending (not dispatched)
		public const string	CALLSTATUSCODE_S	= "S";		// scheduled
		public const string	CALLSTATUSCODE_D	= "D";		// dispatched
		public const string	CALLSTATUSCODE_H	= "H";		// on hold
		/// <summary>
		/// These codes are not all one letter: CMP and OKB have three letters. Code that stores or
		/// compares status values must not assume a single-character value.
		/// </summary>
		public const string	CALLSTATUSCODE_CMP	= "CMP";	// complete
		public const string	CALLSTATUSCODE_OKB	= "OKB";	// OK to bill
		public const string	CALLSTATUSCODE_I	= "I";		// invoiced
		public const string	CALLSTATUSCODE_X	= "X";		// cancelled
	}
	#endregion
}
