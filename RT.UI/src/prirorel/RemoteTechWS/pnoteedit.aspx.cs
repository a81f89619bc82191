/*
 * Adds, edits, views or deletes a single note of one entity kind for the current call. OnLoad runs
 * before the Load event and fixes three values from the query string on every request: mode, note
 * id and kind. It then loads the note. DenyAccess refuses a request whose id finds no note. On the
 * first request LoadUI may turn edit mode into view mode, and it fills the note type list and the
 * fields for that mode. btnOK_Click either deletes the note or saves it, then returns to
 * pnotes.aspx.
 */
using System;

using Globals;
using prirorel.RemoteTechObj;
using prirorel.ServerBLObjects;
using System.Linq;

namespace prirorel.RemoteTechWS
{

	///<summary>
	///Page_Access_UI_Call_Control
	///</summary>
	public partial class pnoteedit : DGPDAPage_Call
	{
		private void LocalizeControls()
		{
			LocalizeControl(lblNoteType, "NOTE_TYPE");
			LocalizeControl(lblCreatorIDLabel, "CREATOR");
			LocalizeControl(lblUpdaterIDLabel, "UPDATER");
			LocalizeControl(lblLastUpdateLabel, "LAST_UPDATE");
			LocalizeControl(lblCreateDateLabel, "CREATE_DATE");
			LocalizeControl(lblNote, "NOTE");
			LocalizeControl(chkDeleteNote, "DELETE_NOTE");
			LocalizeControl(btnCancel, "CANCEL");
			LocalizeControl(btnOK, "OK");
		}

		/// <summary>
		/// The kind is kept as integer text in a hidden value and parsed back on each read.
		/// </summary>
		Constants.NoteEntities _enmNoteEntity
		{
			get { return (Constants.NoteEntities)Int32.Parse(getPageHiddenValue("_enmNoteEntity")); }
			set { setPageHiddenValue("_enmNoteEntity", ((int)value).ToString()); }
		}

		/// <summary>
		/// "A" means add, "E" edit and "V" view. These hidden values are set again from the query
		/// string on every request, postbacks included. A mode change made in LoadUI therefore
		/// lasts only for the request that made it.
		/// </summary>
		string _sFormMode
		{
			get { return getPageHiddenValue("_sFormMode"); }
			set { setPageHiddenValue("_sFormMode", value); }
		}

		Int32 _iNoteDetailID
		{
			get { return Int32.Parse(getPageHiddenValue("_iNoteDetailID")); }
			set { setPageHiddenValue("_iNoteDetailID", value.ToString()); }
		}

		/// <summary>
		/// Not a hidden value. It holds nothing until OnLoad reloads it on each request.
		/// </summary>
		NoteDetail _NoteDetail
		{
			get;
			set;
		}

        protected override void OnLoad(EventArgs e)
        {
            acquireHiddenValues(new string[] { "_enmNoteEntity", "_sFormMode", "_iNoteDetailID" });

            // If "id" is present, this is edit mode for that note. Without it the page adds a note
            // with id 0.
            if (Request.QueryString["id"] != null)
            {
                _iNoteDetailID = Int32.Parse(Request.QueryString["id"]);
                _sFormMode = "E";
            }
            else
            {
                _iNoteDetailID = 0;
                _sFormMode = "A";
            }
            // "type" is required on every request. Without it Int32.Parse throws here, and no
            // catch applies.
            _enmNoteEntity = (Constants.NoteEntities)Int32.Parse(Request.QueryString["type"]);

            _NoteDetail = SBL_Utils.LoadNoteDetail(_enmNoteEntity, _iNoteDetailID);

            // Calling the base last raises the Load event, so Page_Load sees the values set above.
            base.OnLoad(e);
        }

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Page_Load(object sender, EventArgs e)
		{
			LocalizeControls();
			try
			{
				if (!IsPostBack)
				{
					LoadUI();
				}
			}
			catch (Exception ex)
			{
				Globals.Environment.DisplayError(ex);
			}

		}

        protected override bool DenyAccess()
        {
           // Id 0 (add) is never refused. Id 7 with no note found is refused.
           return ((_iNoteDetailID != 0 && _NoteDetail == null));
        }

        private void LoadUI()
		{
            if (_sFormMode == "E")
            {
                // Edit falls back to view in three cases: the page is not editable, the note is
                // not editable, or the kind's "EditNotes" option is not "1".
                if (!IsEditable || !_NoteDetail.IsEditable)
                {
                    _sFormMode = "V";
                }
                else if(Globals.Configuration.GetOption(Constants.RTFeatures.ShowCallNotes, _enmNoteEntity.ToString() + "EditNotes") != "1")
                {
                    _sFormMode = "V";
                }
            }

			//Load Notes List
			ddlNoteType.Items.Clear();
            // Takes the values of the returned collection and sorts them by their Type text.
            var lstNoteTypes = SBL_Utils.LoadNoteTypes(_enmNoteEntity).Select(x => x.Value).OrderBy(x => x.Type);
			foreach (NoteType objNoteType in lstNoteTypes)
			{
				// A type "GEN" with description "General" and ID 4 shows as "GEN - General" with
				// value "4".
				System.Web.UI.WebControls.ListItem objListItem = new System.Web.UI.WebControls.ListItem(objNoteType.Type + " - " + objNoteType.Description, objNoteType.ID.ToString());

				// Add lists only selectable, active types. Edit also keeps the note's current type
				// even if it is inactive, so the current type stays in the list. View lists only
				// the current type.
				switch (_sFormMode)
				{
					case "A":
						if (objNoteType.IsSelectable && objNoteType.Active)
						{
							ddlNoteType.Items.Add(objListItem); 
						}
						break;
					case "E":
						if ((objNoteType.IsSelectable && objNoteType.Active) || _NoteDetail.NoteTypeID == objNoteType.ID)
						{
							ddlNoteType.Items.Add(objListItem);
						}
						break;
					case "V":
						if (_NoteDetail.NoteTypeID == objNoteType.ID)
						{
							ddlNoteType.Items.Add(objListItem);
						}
						break;
				}                
			}

			// The resource is looked up by the kind's name in upper case; Call looks up "CALL". A
			// missing resource gives null, and the concatenation treats it as empty text.
			string sCaptionType = RT.Localization.Strings.ResourceManager.GetString(_enmNoteEntity.ToString().ToUpper()) + " " + RT.Localization.Strings.NOTE;

            switch (_sFormMode)
			{
				case "A":
                    // Add mode shows only the current user as creator and leaves the other fields
                    // blank.
                    this.Title = RT.Localization.Strings.ADD + " " + sCaptionType;
                    lblCreatorID.Text = Globals.Environment.User;
					break;
				case "E":
				case "V":
                    this.Title = (_sFormMode == "E" ? RT.Localization.Strings.EDIT + " " : RT.Localization.Strings.VIEW + " ") + sCaptionType;
                    WebControls.UITools.SelectInDdl(_NoteDetail.NoteTypeID.ToString(), ddlNoteType);
					LocalizeControl(txtNote, _NoteDetail.Note);
					LocalizeControl(lblCreatorID, _NoteDetail.CreatorID);
					LocalizeControl(lblCreateDate, Globals.Environment.Format.Date(_NoteDetail.CreateDate));
					LocalizeControl(lblUpdaterID, _NoteDetail.UpdatorID);
					LocalizeControl(lblLastUpdate, Globals.Environment.Format.Date(_NoteDetail.LastUpdate));
					// In view mode the type and text are locked, OK is hidden and Cancel reads
					// Back.
					ddlNoteType.Enabled = _sFormMode == "E";
					txtNote.ReadOnly = _sFormMode != "E";
					btnOK.Visible = _sFormMode == "E";
					LocalizeControl(btnCancel, _sFormMode == "E" ? RT.Localization.Strings.CANCEL : RT.Localization.Strings.BACK);
					break;
			}
		}

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnCancel_Click(object sender, EventArgs e)
		{
            Globals.Environment.Redirect("pnotes.aspx?CallID=" + CallID);
		}

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnOK_Click(object sender, EventArgs e)
		{
			try
			{
				// A ticked delete box removes the note being edited instead of saving it.
				if (chkDeleteNote.Checked)
				{
					// This is checked before the empty-text test, so a note can be deleted
					// whatever the text box holds. In add mode the id is 0.
					SBL_Utils.DeleteNoteDetail(_enmNoteEntity, _iNoteDetailID);
					Globals.Environment.Redirect("pnotes.aspx?CallID=" + CallID);
					return;
				}

				// Only a zero-length note is rejected; whitespace passes. The exception is caught
				// below and its message is shown.
				if (txtNote.Text.Length == 0)
					throw new ApplicationException(RT.Localization.Strings.NOTES_CANNOT_BE_EMPTY);

				NoteDetail objNoteDetail = new NoteDetail();
				// The id is 0 in add mode and the loaded note's id in edit mode.
				objNoteDetail.NoteDetailID = _iNoteDetailID;
				// An empty list gives SelectedValue "", and the FormatException that follows is
				// caught below.
				objNoteDetail.NoteTypeID = Int32.Parse(ddlNoteType.SelectedValue);
				objNoteDetail.Note = txtNote.Text;

				SBL_Utils.AddUpdateNoteDetail(this.CallID, _enmNoteEntity, objNoteDetail);
                Globals.Environment.Redirect("pnotes.aspx?CallID=" + CallID);
            }
			catch (Exception ex)
			{
				// On any failure the page stays open and no redirect happens.
				Globals.Environment.DisplayError(ex);
			}
		}

	}
}
