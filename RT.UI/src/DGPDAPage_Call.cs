/*
 * Extends the PDA base page for screens that work on a single call. OnLoad acquires the CallID
 * hidden value, checks it with SBL_Call.CallIsEligible, and loads the call and its editability.
 * Only then does base.OnLoad raise the derived Page_Load, so derived pages can rely on Call and
 * IsEditable being set.
 */
using System;
using System.Web.UI.WebControls;

using DG.DB;

using prirorel.RemoteTechObj;
using prirorel.ServerBLObjects;

using Globals;
using WebControls.Controls;

public abstract class DGPDAPage_Call : DGPDAPage
{	
	/// <summary>
	/// Parsed from the hidden value on every read, so it throws when CallID was not acquired or is
	/// not an integer.
	/// </summary>
	protected int CallID
	{
		get
		{
			return int.Parse(getPageHiddenValue("CallID"));
		}
		
		set
		{
			setPageHiddenValue("CallID", value.ToString());
		}
	}

	protected Call Call
	{
		get;
		set;
	}

	protected void ReloadCall()
	{
		SBL_Call sblCall = new SBL_Call();
	    Call call = null;

	    // A negative ID loads historical details using its absolute value, so -42 loads historical
	    // call 42. Zero loads nothing and leaves Call null.
	    if (this.CallID < 0)
	    {
	        sblCall.LoadHistoricalCallDetails(-this.CallID, out call);
	    }
	    else if(this.CallID > 0)
	    {
	        sblCall.LoadCallDetails(this.CallID, out call);
	    }

		this.Call = call;

        // IsEditable and its reason are recomputed on every reload.
        string sReason;
        IsEditable = sblCall.IsEditable(call, out sReason);
        NonEditableReason = sReason;
	}

	protected bool IsPrimaryTech
	{
		get
		{
			// False when no call is loaded; otherwise compares the call's technician with the
			// current agent.
			return(Call != null && Call.TechnicianID == Globals.Environment.AgentID);
		}
	}

	protected bool HasMeters
	{
		get
		{			
			return (Call != null && Call.MeterReadings != null && Call.MeterReadings.Length > 0);
		}
	}

	/// <summary>
	/// True only when some reading requires meters on service calls or is not deleted, and some
	/// reading has RequireReading &amp;&amp; Delete (&amp;&amp; binds tighter than ||).
	/// </summary>
	protected bool HasRequiredMeters
	{
		get
		{
			bool retVal = false;

			if( HasMeters )
			{
				bool blnHasMeterOnServiceCall = false;
				bool blnHasMaterialRequiresMeter = false;

				for( int i =0; i < Call.MeterReadings.Length; i++)
				{
					blnHasMeterOnServiceCall = (
						blnHasMeterOnServiceCall 
						|| Call.MeterReadings[i].RequireMeterOnServiceCalls
						|| !Call.MeterReadings[i].Delete);

					blnHasMaterialRequiresMeter = (
						blnHasMaterialRequiresMeter 
						|| Call.MeterReadings[i].RequireReading 
						&& Call.MeterReadings[i].Delete);
				}

				retVal = ( blnHasMeterOnServiceCall && blnHasMaterialRequiresMeter);
			}

			return retVal;
		}
	}

    protected bool IsEditable { get; private set; }
    protected string NonEditableReason { get; private set; }

	protected override void OnLoad(EventArgs e)
	{
        try
        {
            acquireHiddenValues(new string[] { "CallID" });

            if (SBL_Call.CallIsEligible(CallID))
            {
                this.ReloadCall();
            }
            else
            {
                // An ineligible ID becomes an exception, so it follows the same path to the error
                // page as a parse or load failure.
                throw new Exception("Call Id not found");
            }
        }
        catch (Exception)
        {
            Server.Transfer("~/online/error.aspx");
        }

        base.OnLoad(e);
	}
}
