/*
 * Lists the notes of one entity kind (call, work order, equipment, customer and so on) for the
 * current call. The kind comes from the "type" query string on the first request. It is kept in a
 * page hidden value so postbacks still know it. LoadUI sets the heading for that kind and checks
 * three configuration options whose keys derive from the kind's name. It then loads the notes and
 * binds a list whose links open pnoteedit.aspx. The buttons return to pnotes.aspx or open
 * pnoteedit.aspx to add a note.
 */
using System;

using Globals;
using prirorel.RemoteTechObj;
using prirorel.ServerBLObjects;

namespace prirorel.RemoteTechWS
{
	///<summary>
	///Page_Access_UI_Call_Control
	///</summary>
	public partial class pnotecategory : DGPDAPage_Call
	{
		private void LocalizeControls()
		{
			LocalizeControl(btnNoteAdd, "ADD_NOTE");
			LocalizeControl(btnOK, "OK");
		}

		/// <summary>
		/// Stored as the enum's integer text and parsed again on every read. acquireHiddenValues
		/// must register "_enmNoteEntity" before this property is used.
		/// </summary>
		Constants.NoteEntities _enmNoteEntity
		{
			get { return (Constants.NoteEntities)Int32.Parse(getPageHiddenValue("_enmNoteEntity")); }
			set { setPageHiddenValue("_enmNoteEntity", ((int)value).ToString()); }
		}

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Page_Load(object sender, EventArgs e)
		{
			LocalizeControls();
			// Registers the hidden value before anything reads _enmNoteEntity.
			acquireHiddenValues(new string[]{"_enmNoteEntity"});
			try
			{
				if (!IsPostBack)
				{
                    // A missing "type" makes Int32.Parse throw, and so does non-numeric text. The
                    // catch then shows the error and LoadUI does not run. Any integer casts to the
                    // enum, even one with no defined member.
                    _enmNoteEntity = (Constants.NoteEntities)Int32.Parse(Request.QueryString["type"]);
					LoadUI();
				}
			}
			catch (Exception ex)
			{
				Globals.Environment.DisplayError(ex);
			}

		}

		private void LoadUI()
		{
            switch (_enmNoteEntity)
            {
                case Constants.NoteEntities.Call:
                    LocalizeControl(lblNoteTypeLabel, "CALL_NOTES");
                    break;
                case Constants.NoteEntities.WorkOrder:
                    LocalizeControl(lblNoteTypeLabel, "WORK_ORDER_NOTES");
                    break;
                case Constants.NoteEntities.Equipment:
                    LocalizeControl(lblNoteTypeLabel, "EQUIPMENT_NOTES");
                    break;
                case Constants.NoteEntities.Model:
                    LocalizeControl(lblNoteTypeLabel, "MODEL_NOTES");
                    break;
                case Constants.NoteEntities.Make:
                    LocalizeControl(lblNoteTypeLabel, "MAKE_NOTES");
                    break;
                case Constants.NoteEntities.Customer:
                    LocalizeControl(lblNoteTypeLabel, "CUSTOMER_NOTES");
                    break;
                case Constants.NoteEntities.CallerContact:
                    LocalizeControl(lblNoteTypeLabel, "CALLER_CONTACT_NOTES");
                    break;
                case Constants.NoteEntities.Contract:
                    LocalizeControl(lblNoteTypeLabel, "CONTRACT_NOTES");
                    break;
                case Constants.NoteEntities.Technician:
                    LocalizeControl(lblNoteTypeLabel, "TECHNICIAN_NOTES");
                    break;
                // An unlisted kind leaves the label, count and list unconfigured.
                default:
                    return;
            }

            //Check if section is enabled
            if (Globals.Configuration.GetOption(Constants.RTFeatures.ShowCallNotes, _enmNoteEntity.ToString()) != "1")
            {
                // The option key is the enum name; for Call it is "Call". Any value other than
                // "1", missing included, sends the user back to the notes overview.
                Globals.Environment.Redirect("pnotes.aspx?CallID=" + CallID);
                return;
            }    
            
            //Check if Add Notes is enabled
            if (Globals.Configuration.GetOption(Constants.RTFeatures.ShowCallNotes, _enmNoteEntity.ToString() + "AddNotes") != "1")
            { 
                //if it is not enabled, disable the Add Note Button
                btnNoteAdd.Enabled = false;
            }

            //Load Notes List control
			Int32 iNotesCount;
            // Returns the notes for CallID and this kind, and gives the count through iNotesCount.
            NoteDetail[] noteDetails = SBL_Utils.LoadNoteDetails(CallID, 0, _enmNoteEntity, out iNotesCount);
			// A count of 1 picks the singular template. Any other count, 0 included, uses the
			// plural one, with the count formatted into it.
			string NotesMessage = iNotesCount == 1 ? RT.Localization.Strings.NOTE_COUNT_SINGLE : RT.Localization.Strings.NOTE_COUNT;
			lblNoteCount.Text = string.Format(NotesMessage, iNotesCount);

			lstNotes.Reset();
			lstNotes.AddColumnInfo("Note", "NOTE", 140);
			lstNotes.AddColumnInfo("NoteType", "TYPE", 100);
			lstNotes.AddColumnInfo("CreatorID", "CREATOR", 100);
			lstNotes.AddColumnInfo("CreateDate", "CREATE_DATE", 100);
			lstNotes.AddColumnInfo("UpdatorID", "UPDATER", 100);
			lstNotes.AddColumnInfo("LastUpdate", "LAST_UPDATE", 100);
			lstNotes.EmptyMessage = RT.Localization.Strings.THERE_ARE_CURRENTLY_NO_NOTES_RECORDED_ON_THIS_CALL;
			lstNotes.RowIdent = "NoteDetailID";
			lstNotes.HyperlinkText = RT.Localization.Strings.VIEW;
			lstNotes.HyperlinkHeader = RT.Localization.Strings.ACTIONS;
			lstNotes.HyperlinkWidth = 30;
			// Rows link to pnoteedit.aspx with id, so that page opens in edit mode. The kind goes
			// as its integer. For kind 2 and CallID 15 the link reads
			// pnoteedit.aspx?id={0}&type=2&CallID=15.
			lstNotes.URL = "pnoteedit.aspx?id={0}&type=" + ((int)_enmNoteEntity).ToString() + "&CallID=" + CallID;
			lstNotes.CellPadding = 2;
			lstNotes.CellSpacing = 0;
			// The list is not kept in view state. It gets its columns and data only from LoadUI,
			// which runs on the first request.
			lstNotes.EnableViewState = false;
			lstNotes.GridLines = System.Web.UI.WebControls.GridLines.Both;

            //If Edit Notes is enabled add an Edit link to notes that are not A/R
            if (Globals.Configuration.GetOption(Constants.RTFeatures.ShowCallNotes, _enmNoteEntity.ToString() + "EditNotes") == "1")
            {   
                // The key here is the kind's name plus "EditNotes", for example "CallEditNotes".
                // The EDIT text applies to rows whose IsEditable value matches the string "true".
                lstNotes.HyperlinkConditionalText = RT.Localization.Strings.EDIT;
                lstNotes.HyperlinkConditionalRowIdent = "IsEditable";
                lstNotes.HyperlinkConditionalCheckString = "true";
            }

            // Data is bound last, after every column and link setting is in place.
            lstNotes.Data = noteDetails;
		}

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnOK_OnClick(object sender, EventArgs e)
		{
            // Goes back to the notes overview for the same call.
            Globals.Environment.Redirect("pnotes.aspx?CallID=" + CallID);
		}

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnNoteAdd_OnClick(object sender, EventArgs e)
		{
            // No id is passed, so pnoteedit.OnLoad sets add mode "A" with note id 0.
            Globals.Environment.Redirect("pnoteedit.aspx?mode=a&type=" + ((int)_enmNoteEntity).ToString() + "&CallID=" + CallID );
		}
	}
}
