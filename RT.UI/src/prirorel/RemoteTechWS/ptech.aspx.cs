/*
 * Reassigns the current call to another technician chosen from a drop-down list. Page_Load first
 * calls LoadUI, which stores the call's current technician as _iOldTechnicianID, and then
 * LoadTechs. LoadTechs fills the list and leaves out that technician, so the two must run in this
 * order. When group view is enabled, technicians from shared queues are listed first under group
 * headings, and the remaining reassignable technicians follow. OK calls Reassign with the old and
 * new technician IDs and returns to the call details view.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Web;
using System.Web.UI.WebControls;
using static Globals.Constants;
using RT.Localization;
using prirorel.ServerBLObjects;
using prirorel.RemoteTechObj;
using Globals;

namespace prirorel.RemoteTechWS
{
	/// <summary>
	/// Summary description for ptech.
	/// </summary>
	public class ptech : DGPDAPage_Call
	{
        protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.Label lblTechnician;
		protected System.Web.UI.WebControls.Label Label1;
		protected WebControls.Controls.DropDownListWithGroups ddlTechnicians;
		protected System.Web.UI.WebControls.Button btnCancel;
		protected System.Web.UI.WebControls.Button btnOK;
		protected WebControls.Controls.pTitlebar PTitlebar1;

		private void LocalizeControls()
		{
			LocalizeControl( Label2, "TECHNICIAN" );
			LocalizeControl( Label1, "NEW_TECHNICIAN" );
			LocalizeControl( btnCancel, "CANCEL" );
			LocalizeControl( btnOK, "OK" );
		}

		#region Local Properties
		/// <summary>
		/// The technician the call had when the page was first loaded; Reassign uses it as the
		/// "from" side.
		/// </summary>
		private int _iOldTechnicianID
		{
			get { return (int.Parse(getPageHiddenValue("_iOldTechnicianID" ))); }
			set { setPageHiddenValue("_iOldTechnicianID", value.ToString() ); }
		}

		#endregion


		[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void Page_Load(object sender, System.EventArgs e)
		{
			LocalizeControls();
			acquireHiddenValues(new string[] {"_iOldTechnicianID"} );
			try
			{
				if ( !IsPostBack )
				{
					LoadUI();
					LoadTechs();

					setControlFocus( ddlTechnicians );
				}
			}
			catch( Exception ex )
			{
				Globals.Environment.DisplayError( ex );
			}
		}

		private void LoadUI()
		{
			// Call is the page's call record from its base class.
			Call call = Call;
			_iOldTechnicianID = call.TechnicianID;
			LocalizeControl( lblTechnician, call.TechnicianName );
		}

		private void LoadTechs()
		{
			// agents records every technician ID already added, so a technician found in both the
			// queues and the reassignable list appears only once.
			Dictionary<int, int> agents = new Dictionary<int, int>();
			ddlTechnicians.Items.Clear();

			// Here call is the business-layer object; Call, used further down, is still the page's
			// call record.
			SBL_Call call =  new SBL_Call();
            List<eaCodeType> pTechnicians;
            call.GetReassignableTechs(out pTechnicians, true, ReassignmentMode.User);
			
			List<Globals.Configuration.QueueDetails> queues = null;
			if( Globals.Configuration.GetOption( RTFeatures.AllowGroupView, "Enabled" ) == "1" )
			{
				queues = Globals.Configuration.GetSharedQueues( Globals.Environment.AgentID, ReassignmentMode.User );
				bool primaryGroupMarked = false;
				// The "my groups" heading is added only when the last queue is not from the
				// primary group or the queue count differs from the technician count. Example: 3
				// queues, all primary, and 5 technicians gives a heading, because 3 differs from
				// 5.
				if( queues.Count > 0 && ( (!queues[queues.Count-1].FromPrimaryGroup) || (queues.Count != pTechnicians.Count) ) )
				{
					ddlTechnicians.AddItemGroup( Strings.MY_GROUPS );
					primaryGroupMarked = true;
				}

				foreach( Globals.Configuration.QueueDetails det in queues )
				{
					if( det.AgentID != _iOldTechnicianID )
					{
						if( agents.ContainsKey( det.AgentID ) == false )
						{
							// The "related groups" heading goes in once, before the first entry
							// that is not from the primary group, and only if the "my groups"
							// heading was added.
							if( ( primaryGroupMarked ) && ( false == det.FromPrimaryGroup ) )
							{
								ddlTechnicians.AddItemGroup( Strings.RELATED_GROUPS );
								primaryGroupMarked = false; // done
							}
							ddlTechnicians.Items.Add( new ListItem( det.Name, det.AgentID.ToString() ) );
							agents.Add( det.AgentID, det.AgentID );
						}
					}
				}
			}
			
			// Queues and technicians are compared only by count. When they differ, the rest of the
			// list goes under an "other technicians" heading; when group view is off, queues is
			// null and no heading is added.
			if( queues != null && queues.Count != pTechnicians.Count )
			{
				ddlTechnicians.AddItemGroup( Strings.OTHER_TECHNICIANS );
			}

			int defaultTechnician = Globals.Environment.AgentID;
			
			// The current agent is preselected unless the call is already theirs. In that case the
			// default technician for the call's equipment and location is preselected instead.
			if( Call.TechnicianID == defaultTechnician )
			{
				defaultTechnician = call.GetDefaultTechnicianID( Call.EquipmentID, Call.LocationID );
			}
			
			foreach( eaCodeType technician in pTechnicians )
			{
				// Only entries added in this loop can be preselected; a default technician already
				// listed from a queue keeps its unselected entry.
				if( technician.ID != _iOldTechnicianID )
				{
					if( agents.ContainsKey( technician.ID ) == false )
					{
						ListItem _item = new ListItem( technician.Description, technician.ID.ToString() );
						
						//add these two lines to select the default tech
						if( _item.Value == defaultTechnician.ToString() )
						{
							_item.Selected = true;
						}					
					
						ddlTechnicians.Items.Add( _item );
						agents.Add( technician.ID, technician.ID );
					}
				}
			}
		}

		[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void btnCancel_Click(object sender, System.EventArgs e)
		{
			Globals.Environment.Redirect( "../calldetails/#/" + this.CallID );
		}

		[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
		protected void btnOK_Click(object sender, System.EventArgs e)
		{
			try
			{
				// A negative SelectedIndex means nothing is chosen, for example when the list is
				// empty, and leads to the message below.
				if( ddlTechnicians.SelectedIndex >= 0 )
				{
					SBL_Call sbl = new SBL_Call();
					sbl.Reassign(this.CallID, _iOldTechnicianID, int.Parse(ddlTechnicians.SelectedValue));

					Globals.Environment.Redirect( "../calldetails/#/" + this.CallID );
				}
				else
				{
					throw new ApplicationException( Strings.NO_TECHNICIAN_SPECIFICED_TECHNICIAN_IS_REQUIRED );
				}
			}
			catch( Exception ex )
			{
				Globals.Environment.DisplayError( ex );
			}
			LoadUI();
		}
	}
}
