/*
 * Edits the per-entity note-display options of one remote feature, for either the global defaults
 * or a single technician, plus the setup of a few sibling feature pages. Note settings live as
 * Name/Value rows in RTFeatureOptions, and the note types a technician may see live as rows in
 * RTFeatureOptions_ShowCallNotes. Page fields enmCurrentFeature, enmCurrentEntity and
 * iCurrentTechID pick which rows every query touches, so they must be set before any load or save
 * runs. Saving the current entity always comes before enmCurrentEntity is switched and the next
 * entity is loaded. Note-type changes are written at once from the list and checkbox handlers,
 * while the other options are written only by the save routine.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Web.UI.WebControls;
using Globals;
using RT.Localization;
using DG.DB;
using Utils = DG.DB.Utils;
using Environment = Globals.Environment;

namespace prirorel.RemoteTechWS
{
    public partial class FeatureConfig : DGPage
    {
        #region Show Call Notes

        /// <summary>
        /// Writes the note checkboxes for the current entity in one named transaction. A technician
        /// without the override checkbox gets all of their rows deleted, so they fall back to the
        /// global rows. The global scope, or a technician with the override, has the default rows
        /// seeded if missing and then updated. On any failure the transaction is rolled back and a
        /// localized ApplicationException is thrown in place of the original exception, which is
        /// not kept as an inner exception.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void SaveOption_ShowCallNotes()
        {
            try
            {
                Connection.BeginTrans("SaveOption_ShowCallNotes");
                SQLStatement stmt = new SQLStatement();
                // The technician branch without the override runs two deletes and commits early;
                // nothing is seeded or updated for them.
                if (iCurrentTechID != Utils.Basic.IDNull && !chkOverrideGlobalSettings.Checked)
                {
                    // Only RTFeatureID and the technician are in this filter, so every option row
                    // of this feature for the technician goes, across all entities.
                    // TechnicianString supplies the text placed between the technician column and
                    // its parameter.
                    stmt.Reset("RTFeatureOptions");
                    stmt.Where.Append("RTFeatureID = [@RTFeatureID] AND " + TechnicianString + "[@TechnicianID]");
                    stmt.Where.addString("@EntityName", enmCurrentEntity.ToString() + "%");
                    stmt.Where.addInt("@RTFeatureID", (int)enmCurrentFeature);
                    stmt.Where.addZNInt("@TechnicianID", iCurrentTechID);
                    Connection.ExecuteStatement(stmt, SQLStatement.StatementType.Delete);

                    // Removes the technician's note-type choices for every entity type, not only
                    // the current one.
                    stmt.Reset("RTFeatureOptions_ShowCallNotes");
                    stmt.Where.Append("TechnicianID = [@TechnicianID]");
                    stmt.Where.addInt("@TechnicianID", iCurrentTechID);
                    Connection.ExecuteStatement(stmt, SQLStatement.StatementType.Delete);
                    Connection.CommitTrans("SaveOption_ShowCallNotes");
                    return;
                }
                // The Update statements below only change rows that already exist, so the default
                // rows have to be present first.
                EnsureDB_ShowCallNotes(iCurrentTechID);
                if (chkOverrideGlobalSettings.Checked || iCurrentTechID == Utils.Basic.IDNull)
                {
                    Constants.NoteEntities enmEntity = enmCurrentEntity;
                    stmt.Reset("RTFeatureOptions");
                    // The entity's own row, named exactly after the entity, e.g. "Call", holds the
                    // show-notes flag as "1" or "0".
                    stmt.addString("Value", chkShowEntityNotes.Checked ? "1" : "0");
                    stmt.Where.Append("RTFeatureID = [@RTFeatureID] AND " + TechnicianString + "[@TechnicianID] AND Name = [@Name]");
                    stmt.Where.addInt("@RTFeatureID", (int)enmCurrentFeature);
                    stmt.Where.addZNInt("@TechnicianID", iCurrentTechID);
                    stmt.Where.addString("@Name", enmEntity.ToString());
                    Connection.ExecuteStatement(stmt, SQLStatement.StatementType.Update, throwExceptionIfNoRecords: false);
                    // When show-notes is off, the four dependent rows keep whatever values they
                    // already had; only the main flag is changed.
                    if (chkShowEntityNotes.Checked)
                    {
                        stmt.Reset("RTFeatureOptions");
                        stmt.addString("Value", chkEditPrimaryNote.Checked ? "1" : "0");
                        stmt.Where.Append("RTFeatureID = [@RTFeatureID] AND " + TechnicianString + "[@TechnicianID] AND Name = [@Name]");
                        stmt.Where.addInt("@RTFeatureID", (int)enmCurrentFeature);
                        stmt.Where.addZNInt("@TechnicianID", iCurrentTechID);
                        stmt.Where.addString("@Name", enmEntity.ToString() + "PrimaryNoteEdit");
                        Connection.ExecuteStatement(stmt, SQLStatement.StatementType.Update, throwExceptionIfNoRecords: false);
                        stmt.Reset("RTFeatureOptions");
                        // The text box is parsed only while its checkbox is ticked, so the
                        // localized "all" text set when it is unticked is never parsed. For
                        // example, "5" is stored as "5", and an unticked box stores "0".
                        // Non-numeric text throws here, which rolls back every update of this
                        // call.
                        stmt.addString("Value", chkInitialNotesToShow.Checked ? int.Parse(txtInitialNotesToShow.Text).ToString() : "0");
                        stmt.Where.Append("RTFeatureID = [@RTFeatureID] AND " + TechnicianString + "[@TechnicianID] AND Name = [@Name]");
                        stmt.Where.addInt("@RTFeatureID", (int)enmCurrentFeature);
                        stmt.Where.addZNInt("@TechnicianID", iCurrentTechID);
                        stmt.Where.addString("@Name", enmEntity.ToString() + "NoteCount");
                        Connection.ExecuteStatement(stmt, SQLStatement.StatementType.Update, throwExceptionIfNoRecords: false);
                        stmt.Reset("RTFeatureOptions");
                        stmt.addString("Value", chkAddNotes.Checked ? "1" : "0");
                        stmt.Where.Append("RTFeatureID = [@RTFeatureID] AND " + TechnicianString + "[@TechnicianID] AND Name = [@Name]");
                        stmt.Where.addInt("@RTFeatureID", (int)enmCurrentFeature);
                        stmt.Where.addZNInt("@TechnicianID", iCurrentTechID);
                        stmt.Where.addString("@Name", enmEntity.ToString() + "AddNotes");
                        Connection.ExecuteStatement(stmt, SQLStatement.StatementType.Update, throwExceptionIfNoRecords: false);
                        stmt.Reset("RTFeatureOptions");
                        stmt.addString("Value", chkEditNotes.Checked ? "1" : "0");
                        stmt.Where.Append("RTFeatureID = [@RTFeatureID] AND " + TechnicianString + "[@TechnicianID] AND Name = [@Name]");
                        stmt.Where.addInt("@RTFeatureID", (int)enmCurrentFeature);
                        stmt.Where.addZNInt("@TechnicianID", iCurrentTechID);
                        stmt.Where.addString("@Name", enmEntity.ToString() + "EditNotes");
                        Connection.ExecuteStatement(stmt, SQLStatement.StatementType.Update, throwExceptionIfNoRecords: false);
                    }
                }
                // Seeding and updates commit together, so a failed update also undoes any rows
                // EnsureDB_ShowCallNotes inserted in this call.
                Connection.CommitTrans("SaveOption_ShowCallNotes");
            }
            catch (Exception)
            {
                Connection.RollbackTrans("SaveOption_ShowCallNotes");
                throw new ApplicationException(AdminStrings.COULD_NOT_SAVE_NOTE_OPTIONS);
            }
        }

        /// <summary>
        /// Seeds the default note option rows once per technician scope, inside the caller's
        /// transaction. If the count finds any row for this feature and technician, nothing is
        /// inserted, even if some of the expected names are absent. In that case updates aimed at
        /// the absent names change nothing, since they are run without an error on zero rows.
        /// </summary>
        private void EnsureDB_ShowCallNotes(int iTechnicianID)
        {
            SQLString sql = new SQLString();
            sql.Append("SELECT COUNT(*) FROM RTFeatureOptions WHERE RTFeatureID = [@RTFeatureID] AND " + TechnicianString + "[@TechnicianID]");
            sql.addInt("@RTFeatureID", (int)enmCurrentFeature);
            sql.addZNInt("@TechnicianID", iCurrentTechID);
            if (Connection.GetSingleDBValueInt(sql.getSQLString()) != 0)
            {
                return;
            }
            sql.Reset();
            // Inserts 45 rows, five per entity for nine entities (Call, WorkOrder, Equipment,
            // Model, Make, Customer, CallerContact, Contract, Technician), all with the value '0'.
            // Each entity gets its bare name plus the PrimaryNoteEdit, NoteCount, AddNotes and
            // EditNotes suffixes, which match the names SaveOption_ShowCallNotes builds from
            // enmCurrentEntity.
            sql.Append(@"
INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES ([@RTFeatureID], [@TechnicianID], 'Call', '0')
INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES ([@RTFeatureID], [@TechnicianID], 'CallPrimaryNoteEdit', '0')
INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES ([@RTFeatureID], [@TechnicianID], 'CallNoteCount', '0')
INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES ([@RTFeatureID], [@TechnicianID], 'CallAddNotes', '0')
INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES ([@RTFeatureID], [@TechnicianID], 'CallEditNotes', '0')
INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES ([@RTFeatureID], [@TechnicianID], 'WorkOrder', '0')
INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES ([@RTFeatureID], [@TechnicianID], 'WorkOrderPrimaryNoteEdit', '0')
INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES ([@RTFeatureID], [@TechnicianID], 'WorkOrderNoteCount', '0')
INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES ([@RTFeatureID], [@TechnicianID], 'WorkOrderAddNotes', '0')
INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES ([@RTFeatureID], [@TechnicianID], 'WorkOrderEditNotes', '0')
INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES ([@RTFeatureID], [@TechnicianID], 'Equipment', '0')
INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES ([@RTFeatureID], [@TechnicianID], 'EquipmentPrimaryNoteEdit', '0')
INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES ([@RTFeatureID], [@TechnicianID], 'EquipmentNoteCount', '0')
INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES ([@RTFeatureID], [@TechnicianID], 'EquipmentAddNotes', '0')
INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES ([@RTFeatureID], [@TechnicianID], 'EquipmentEditNotes', '0')
INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES ([@RTFeatureID], [@TechnicianID], 'Model', '0')
INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES ([@RTFeatureID], [@TechnicianID], 'ModelPrimaryNoteEdit', '0')
INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES ([@RTFeatureID], [@TechnicianID], 'ModelNoteCount', '0')
INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES ([@RTFeatureID], [@TechnicianID], 'ModelAddNotes', '0')
INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES ([@RTFeatureID], [@TechnicianID], 'ModelEditNotes', '0')
INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES ([@RTFeatureID], [@TechnicianID], 'Make', '0')
INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES ([@RTFeatureID], [@TechnicianID], 'MakePrimaryNoteEdit', '0')
INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES ([@RTFeatureID], [@TechnicianID], 'MakeNoteCount', '0')
INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES ([@RTFeatureID], [@TechnicianID], 'MakeAddNotes', '0')
INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES ([@RTFeatureID], [@TechnicianID], 'MakeEditNotes', '0')
INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES ([@RTFeatureID], [@TechnicianID], 'Customer', '0')
INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES ([@RTFeatureID], [@TechnicianID], 'CustomerPrimaryNoteEdit', '0')
INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES ([@RTFeatureID], [@TechnicianID], 'CustomerNoteCount', '0')
INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES ([@RTFeatureID], [@TechnicianID], 'CustomerAddNotes', '0')
INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES ([@RTFeatureID], [@TechnicianID], 'CustomerEditNotes', '0')
INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES ([@RTFeatureID], [@TechnicianID], 'CallerContact', '0')
INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES ([@RTFeatureID], [@TechnicianID], 'CallerContactPrimaryNoteEdit', '0')
INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES ([@RTFeatureID], [@TechnicianID], 'CallerContactNoteCount', '0')
INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES ([@RTFeatureID], [@TechnicianID], 'CallerContactAddNotes', '0')
INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES ([@RTFeatureID], [@TechnicianID], 'CallerContactEditNotes', '0')
INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES ([@RTFeatureID], [@TechnicianID], 'Contract', '0')
INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES ([@RTFeatureID], [@TechnicianID], 'ContractPrimaryNoteEdit', '0')
INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES ([@RTFeatureID], [@TechnicianID], 'ContractNoteCount', '0')
INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES ([@RTFeatureID], [@TechnicianID], 'ContractAddNotes', '0')
INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES ([@RTFeatureID], [@TechnicianID], 'ContractEditNotes', '0')
INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES ([@RTFeatureID], [@TechnicianID], 'Technician', '0')
INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES ([@RTFeatureID], [@TechnicianID], 'TechnicianPrimaryNoteEdit', '0')
INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES ([@RTFeatureID], [@TechnicianID], 'TechnicianNoteCount', '0')
INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES ([@RTFeatureID], [@TechnicianID], 'TechnicianAddNotes', '0')
INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES ([@RTFeatureID], [@TechnicianID], 'TechnicianEditNotes', '0')");
            
            sql.addInt("@RTFeatureID", 23);
            sql.addZNInt("@TechnicianID", iTechnicianID);
            Connection.ExecuteSQLString(sql);
        }

        /// <summary>
        /// Reads every option of the current feature for one scope into a Name to Value dictionary,
        /// leaving out the 'Enabled' row. If a name came back twice, the later row would win. If
        /// the query returns nothing, the dictionary is empty, and the results are closed in the
        /// finally block even when reading throws.
        /// </summary>
        private Dictionary<string, string> LoadCallNotesInfo(int iTechnicianID)
        {
            Dictionary<string, string> d = new Dictionary<string, string>();
            Results rs = null;
            try
            {
                string sIsEnabled;
                // The global scope is compared with IS, because an = comparison never matches a
                // NULL column in SQL.
                if (iTechnicianID == Utils.Basic.IDNull)
                {
                    sIsEnabled = "TechnicianID IS ";
                }
                else
                {
                    sIsEnabled = "TechnicianID = ";
                }
                SQLString sql = new SQLString();
                sql.Append("SELECT Name, Value FROM RTFeatureOptions WHERE RTFeatureID = [@RTFeatureID] AND " + sIsEnabled + "[@TechnicianID] AND Name <> 'Enabled'");
                sql.addInt("@RTFeatureID", (int)enmCurrentFeature);
                sql.addZNInt("@TechnicianID", iTechnicianID);
                if (Connection.ExecuteSQLStringWithRs(sql, out rs))
                {
                    while (rs.HasMoreRecords())
                    {
                        d[rs.FieldValueString("Name")] = rs.FieldValueString("Value");
                        rs.MoveNext();
                    }
                }
            }
            finally
            {
                Connection.CloseResults(rs);
            }
            return d;
        }

        /// <summary>
        /// Saves the options of the entity being left before switching, because the checkboxes
        /// still hold that entity's values. Switching first would write them under the newly picked
        /// entity's names. If the save throws, enmCurrentEntity stays unchanged and the error is
        /// shown on the page.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void ddlNoteEntity_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                SaveOption_ShowCallNotes();
                enmCurrentEntity = (Constants.NoteEntities)int.Parse(ddlNoteEntity.SelectedValue);
                LoadOption_ShowCallNotes();
            }
            catch (Exception ex)
            {
                Environment.DisplayError(ex);
            }
        }

        /// <summary>
        /// Enables or disables the dependent note controls to match the show-notes checkbox. The
        /// count box also requires its own checkbox to be ticked. The note-type list is reloaded,
        /// because LoadNoteTypes sets the list's Enabled state from chkShowEntityNotes.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void chkShowEntityNotes_OnCheckedChanged(object sender, EventArgs e)
        {
            try
            {
                bool enabled = chkShowEntityNotes.Checked;
                chkEditPrimaryNote.Enabled = enabled;
                chkAddNotes.Enabled = enabled;
                chkEditNotes.Enabled = enabled;
                chkInitialNotesToShow.Enabled = enabled;
                txtInitialNotesToShow.Enabled = enabled && chkInitialNotesToShow.Checked;
                lstNoteTypes.Enabled = enabled;
                chkAllTypes.Enabled = enabled;
                LoadNoteTypes();
            }
            catch (Exception ex)
            {
                Environment.DisplayError(ex);
            }
        }

        /// <summary>
        /// Ticking the box puts a starting count of 1 into the text box. Unticking shows the
        /// localized "all" text, which the save routine never parses because it stores "0" for an
        /// unticked box.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void chkInitialNotesToShow_OnCheckedChanged(object sender, EventArgs e)
        {
            if (chkInitialNotesToShow.Checked)
            {
                txtInitialNotesToShow.Enabled = true;
                txtInitialNotesToShow.Text = "1";
            }
            else
            {
                txtInitialNotesToShow.Enabled = false;
                txtInitialNotesToShow.Text = AdminStrings.ALL;
            }
        }

        /// <summary>
        /// Rebuilds the note-type list for the current entity in two queries: first whether "all
        /// types" is on, then each type with its shown flag. _bLoadingNoteTypes is true during the
        /// rebuild, and chkAllTypes_OnCheckedChanged reads it to skip its database writes. The flag
        /// is set back to false only after binding finishes.
        /// </summary>
        private void LoadNoteTypes()
        {
            _bLoadingNoteTypes = true;

            List<NoteTypeInfo> lNoteTypes = new List<NoteTypeInfo>();
            Results rs = null;
            try
            {
                SQLString sql = new SQLString();
                // Ordering TechnicianID descending puts the technician's own row ahead of the
                // global NULL row on SQL Server, so TOP 1 prefers the technician's setting. A row
                // whose NoteTypeID is NULL is what marks "all types".
                sql.Append(@"
SELECT TOP 1 CAST(CASE WHEN NoteTypeID IS NULL THEN 1 ELSE 0 END AS BIT) [AllTypesEnabled],
    TechnicianID
FROM RTFeatureOptions_ShowCallNotes
WHERE EntityTypeID = [@EntityTypeID]
    AND (TechnicianID IS NULL OR TechnicianID = [@TechnicianID])
ORDER BY TechnicianID DESC");
                sql.addInt("@EntityTypeID", (int)enmCurrentEntity);
                sql.addZNInt("@TechnicianID", iCurrentTechID);
                if (Connection.ExecuteSQLStringWithRs(sql, out rs))
                {
                    chkAllTypes.Checked = rs.FieldValueBool("AllTypesEnabled");
                    lstNoteTypes.Enabled = !chkAllTypes.Checked && chkShowEntityNotes.Checked;
                }
                else
                {
                    // With no matching row at all, "all types" is off and the list is usable
                    // whenever notes are shown.
                    chkAllTypes.Checked = false;
                    lstNoteTypes.Enabled = chkShowEntityNotes.Checked;
                }
                sql.Reset();
                // A type is flagged Enabled when "all types" is on or when it has a row for this
                // entity and scope. Inactive types still appear if such a row exists, so an
                // existing choice stays visible, and encrypted types are always excluded.
                sql.Append(@"
SELECT nt.NoteTypeID,
    nt.NoteType,
    nt.Description,
    CAST(CASE WHEN [@AllTypesEnabled] = 1 THEN 1 WHEN fo.NoteTypeID IS NOT NULL THEN 1 ELSE 0 END AS BIT) [Enabled]
FROM SHNoteTypes nt
    LEFT JOIN RTFeatureOptions_ShowCallNotes fo ON nt.NoteTypeID = fo.NoteTypeID 
        AND fo.EntityTypeID = [@EntityTypeID]
        AND fo." + TechnicianString + "[@TechnicianID]" + @"
WHERE (nt.Active = 1 OR fo.NoteTypeID IS NOT NULL)
    AND [@IsEncryptedCondition]
ORDER BY nt.NoteType");
                sql.addBool("@AllTypesEnabled", chkAllTypes.Checked);
                sql.addInt("@EntityTypeID", (int)enmCurrentEntity);
                // Without an override, the list shows the global selection rather than the
                // technician's, even though the first query above used the technician.
                sql.addZNInt("@TechnicianID", OverrideGlobalSettings ? iCurrentTechID : Utils.Basic.IDNull);
                sql.addPreparedString("@IsEncryptedCondition", "nt.IsEncrypted = 0");
                if (Connection.ExecuteSQLStringWithRs(sql, out rs))
                {
                    while (rs.HasMoreRecords())
                    {
                        NoteTypeInfo ti = new NoteTypeInfo(rs.FieldValueInt("NoteTypeID"), rs.FieldValueString("NoteType"), rs.FieldValueString("Description"), rs.NZFieldValueBool("Enabled"));
                        lNoteTypes.Add(ti);
                        rs.MoveNext();
                    }
                }
            }
            finally
            {
                Connection.CloseResults(rs);
            }
            lstNoteTypes.DataSource = lNoteTypes;
            lstNoteTypes.DataBind();

            _bLoadingNoteTypes = false;
        }

        /// <summary>
        /// Header labels get fixed localization keys. In data rows, the button's own text,
        /// upper-cased, becomes the key, so a button reading "Show" is localized with "SHOW".
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void lstNoteTypes_ItemDataBound(object sender, DataListItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Header)
            {
                Label lblType = (Label)e.Item.FindControl("lblNoteTypeType");
                LocalizeControl(lblType, "TYPE");
                Label lblDescription = (Label)e.Item.FindControl("lblNoteTypeDescription");
                LocalizeControl(lblDescription, "DESCRIPTION");
                Label lblAction = (Label)e.Item.FindControl("lblNoteTypeAction");
                LocalizeControl(lblAction, "ACTION");
            }
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                Button btnAction = (Button)e.Item.FindControl("btnAction");
                LocalizeControl(btnAction, btnAction.Text.ToUpper());
            }
        }

        /// <summary>
        /// CommandArgument carries the note type ID. "Show" adds a row and "Hide" removes it, each
        /// followed by a reload so the buttons and flags reflect the change. Any other command name
        /// does nothing, and parse or database errors are shown on the page.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void lstNoteTypes_ItemCommand(object sender, DataListCommandEventArgs args)
        {
            try
            {
                switch (args.CommandName)
                {
                    case "Show":
                        {
                            AddType(int.Parse(args.CommandArgument.ToString()));
                            LoadNoteTypes();
                            return;
                        }
                    case "Hide":
                        {
                            RemoveType(int.Parse(args.CommandArgument.ToString()));
                            LoadNoteTypes();
                            return;
                        }
                }
            }
            catch (Exception ex)
            {
                Environment.DisplayError(ex);
            }
        }
        /// <summary>
        /// Inserts one note-type row for the current technician scope and entity. No check for an
        /// existing row is made first.
        /// </summary>
        private void AddType(int iNoteTypeID)
        {
            SQLStatement sql = new SQLStatement("RTFeatureOptions_ShowCallNotes");
            sql.addZNInt("TechnicianID", iCurrentTechID);
            sql.addInt("NoteTypeID", iNoteTypeID);
            sql.addInt("EntityTypeID", (int)enmCurrentEntity);
            Connection.ExecuteStatement(sql, SQLStatement.StatementType.Insert, throwExceptionIfNoRecords: false);
        }
        /// <summary>
        /// Deletes the row for this note type, entity and technician scope. That scope's "all
        /// types" row, whose NoteTypeID is NULL, is not matched by this filter.
        /// </summary>
        private void RemoveType(int iNoteTypeID)
        {
            SQLStatement sql = new SQLStatement("RTFeatureOptions_ShowCallNotes");
            sql.Where.Append("NoteTypeID = [@NoteTypeID] AND EntityTypeID = [@EntityTypeID] AND " + TechnicianString + "[@TechnicianID]");
            sql.Where.addInt("@NoteTypeID", iNoteTypeID);
            sql.Where.addInt("@EntityTypeID", (int)enmCurrentEntity);
            sql.Where.addZNInt("@TechnicianID", iCurrentTechID);
            Connection.ExecuteStatement(sql, SQLStatement.StatementType.Delete);
        }

        /// <summary>
        /// Rebuilds the entity's note-type rows for the current scope. All of them are deleted
        /// first, then a single row with a NULL NoteTypeID is inserted when the box is ticked,
        /// which LoadNoteTypes reads as "all types". Unticking leaves no rows, so every type starts
        /// hidden until shown one by one. Writes are skipped while _bLoadingNoteTypes is true, but
        /// the list is reloaded either way.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void chkAllTypes_OnCheckedChanged(object sender, EventArgs e)
        {
            try
            {
                lstNoteTypes.Enabled = !chkAllTypes.Checked;
                if (!_bLoadingNoteTypes)
                {
                    SQLStatement sql = new SQLStatement();
                    sql.Reset("RTFeatureOptions_ShowCallNotes");
                    sql.Where.Append("EntityTypeID = [@EntityTypeID] AND " + TechnicianString + "[@TechnicianID]");
                    sql.Where.addInt("@EntityTypeID", (int)enmCurrentEntity);
                    sql.Where.addZNInt("@TechnicianID", iCurrentTechID);
                    Connection.ExecuteStatement(sql, SQLStatement.StatementType.Delete);
                    if (chkAllTypes.Checked)
                    {
                        sql.Reset("RTFeatureOptions_ShowCallNotes");
                        sql.addInt("EntityTypeID", (int)enmCurrentEntity);
                        sql.addZNInt("TechnicianID", iCurrentTechID);
                        sql.addZNInt("NoteTypeID", Utils.Basic.IDNull);
                        Connection.ExecuteStatement(sql, SQLStatement.StatementType.Insert, throwExceptionIfNoRecords: false);
                    }
                }
                LoadNoteTypes();
            }
            catch (Exception ex)
            {
                Environment.DisplayError(ex);
            }
        }
        #endregion
        #region Show Call Type

        /// <summary>
        /// Fills the description label with the feature's menu name and the product name.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Localize_ShowCallType()
        {
            this.lblDescription.Text = string.Format(AdminStrings.DESC_SHOWCALLTYPE, AdminStrings.MENU_SHOWCALLTYPE, "RemoteTech");
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void LoadOption_ShowCallType()
        {
        }
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void SaveOption_ShowCallType()
        {
        }
        #endregion
        #region Show Item Prices

        /// <summary>
        /// Localizes the item-price description and the labels and checkboxes of its advanced
        /// panel.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Localize_ShowItemPrices()
        {
            lblDescription.Text = string.Format(AdminStrings.DESC_SHOWITEMPRICES, AdminStrings.MENU_SHOWITEMPRICES);
            LocalizeControl(lblOptionsNotAvailable, "THESE_OPTIONS_ARE_NOT_AVAILABLE_IN_PRODUCT", "RemoteTech", "23.0.6.854");
            LocalizeControl(chkEditPrice, "EDIT_PRICE");
            LocalizeControl(chkEditDiscount, "EDIT_DISCOUNT");
            LocalizeControl(lblMaxDiscount, "MAX_DISCOUNT");
            LocalizeControl(chkEditBill, "EDIT_BILL");
        }
        /// <summary>
        /// Shows the item-price panels and fills them from Configuration.LoadFeatureOptions. A
        /// non-zero technician may override the globals, and the panel is usable only with the
        /// override. Otherwise the override box is cleared and locked. The dictionary must hold
        /// EditPrice, EditDiscount, MaxDiscount and EditBill, or the indexer throws
        /// KeyNotFoundException.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void LoadOption_ShowItemPrices()
        {
            pnlAdvancedOptions.Visible = true;
            pnlAdvancedOptions.Enabled = chkEnabled.Checked;
            pnlShowItemPrices.Visible = true;
            Dictionary<string, string> d;
            bool bOverride;
            Configuration.LoadFeatureOptions(Constants.RTFeatures.ShowItemPrices, iCurrentTechID, out d, out bOverride);
            if (iCurrentTechID != 0)
            {
                chkOverrideGlobalSettings.Enabled = true;
                chkOverrideGlobalSettings.Checked = bOverride;
                pnlShowItemPrices.Enabled = bOverride;
            }
            else
            {
                chkOverrideGlobalSettings.Checked = false;
                chkOverrideGlobalSettings.Enabled = false;
                pnlShowItemPrices.Enabled = true;
            }
            chkEditPrice.Checked = d["EditPrice"] == "1";
            chkEditDiscount.Checked = d["EditDiscount"] == "1";
            if (chkEditDiscount.Checked)
            {
                txtMaxDiscount.Enabled = true;
                // MaxDiscount is stored as a fraction and shown as a percentage: "0.15" becomes
                // 15, is formatted with 2 passed to Environment.Format.Double, and then gets "%"
                // appended.
                txtMaxDiscount.Text = Environment.Format.Double(Environment.Format.ParseDouble(d["MaxDiscount"]) * 100.0, 2) + "%";
            }
            else
            {
                txtMaxDiscount.Text = "0%";
            }
            chkEditBill.Checked = d["EditBill"] == "1";
            // Whatever was set above, all four price controls end up disabled, so they only
            // display the stored values.
            chkEditBill.Enabled = false;
            chkEditPrice.Enabled = false;
            chkEditDiscount.Enabled = false;
            txtMaxDiscount.Enabled = false;
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void SaveOption_ShowItemPrices()
        {
        }

        /// <summary>
        /// Enables the maximum-discount box only while discount editing is ticked, and resets its
        /// text to "0%" when unticked.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void chkEditDiscount_CheckedChanged(object sender, EventArgs e)
        {
            if (chkEditDiscount.Checked)
            {
                txtMaxDiscount.Enabled = true;
            }
            else
            {
                txtMaxDiscount.Enabled = false;
                txtMaxDiscount.Text = "0%";
            }
        }
        #endregion
        #region Show Last Meter

        /// <summary>
        /// Fills the description label with the last-meter feature's text and menu name.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Localize_ShowLastMeter()
        {
            lblDescription.Text = string.Format(AdminStrings.DESC_SHOWLASTMETER, AdminStrings.MENU_SHOWLASTMETER);
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void LoadOption_ShowLastMeter()
        {
        }
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void SaveOption_ShowLastMeter()
        {
        }
        #endregion
        #region Show Meter Credits

        /// <summary>
        /// Fills the description label with the meter-credits feature's text and menu name.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Localize_ShowMeterCredits()
        {
            lblDescription.Text = string.Format(AdminStrings.DESC_SHOWMETERCREDITS, AdminStrings.MENU_SHOWMETERCREDITS);
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void LoadOption_ShowMeterCredits()
        {
        }
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void SaveOption_ShowMeterCredits()
        {
        }
        #endregion
        #region Show PM Information

        /// <summary>
        /// Fills the description label with the PM information feature's text and menu name.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Localize_ShowPMInformation()
        {
            this.lblDescription.Text = string.Format(AdminStrings.DESC_SHOWPMINFORMATION, AdminStrings.MENU_SHOWPMINFORMATION);
        }

        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void LoadOption_ShowPMInformation()
        {
        }
        [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void SaveOption_ShowPMInformation()
        {
        }
        #endregion
    }
}
