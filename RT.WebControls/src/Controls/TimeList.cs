/*
 * Renders a DataTable of time-slot rows as a scrollable HTML grid inside an ASP.NET Panel, with a
 * separate header table and client-side scrollbars. Callers set the four column-name fields,
 * register columns through AddColumnInfo, and then assign DataSource. During OnPreRender the
 * control measures its widths and registers a hidden field for the selected row id. It then
 * appends literal HTML and Table controls in a fixed order, so that the nested table and div tags
 * nest as intended. The selected row id is sent back on postback in that hidden field: OnLoad and
 * OnPreRender read it from the posted form, and DrawTableContent emits script that sets it.
 */
namespace WebControls.Controls
{
	using System;
	using System.Collections;
	using System.Data;
	using System.Drawing;
	using System.Reflection;
	using System.Runtime.CompilerServices;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using RT.Localization;

	#region ListControlFlags enum

	/// <summary>
	/// Each value is a distinct power of two, so flags can be combined with | and tested one by
	/// one; this file tests FLAG_HIDDEN_FIELD, FLAG_DECIMAL_FORMAT and FLAG_TEXT_CONTROL itself and
	/// passes the whole value to ListControl.GetDateString for DateTime columns.
	/// </summary>
	[Flags]
	public enum ListControlFlags
	{
		/// <summary>
		/// no effect
		/// </summary>
		FLAG_NONE = 0,
		/// <summary>
		/// the column will not be rendered,
		/// instead it will render as a hidden field
		/// </summary>
		FLAG_HIDDEN_FIELD = 1,
		/// <summary>
		/// the string representation of a datetime
		/// column will only contain the time part
		/// </summary>
		FLAG_TIME_ONLY = 2,
		/// <summary>
		/// the string representation of a datetime
		/// column will only contain the date part
		/// </summary>
		FLAG_DATE_ONLY = 4,
		/// <summary>
		/// the string representation of a double or
		/// decimal column will be truncated to the
		/// number of decimals specified in the Float.Digits
		/// column of the data content item table
		/// NOTE: DIGITS below is required
		/// </summary>
		FLAG_DECIMAL_FORMAT = 8,
		/// <summary>
		/// the string representation of this column will literally be inserted
		/// 'as is' into the table cell's Text property
		/// </summary>
		FLAG_TEXT_CONTROL = 16,
		/// <summary>
		/// the string representation of this column will specify a simple hyperlink
		/// overriding any other flags.  Primary purpose of this is to prevent PlaceHolder
		/// tags from being used directly, which on some Browsers display
		/// an ugly placeholder on the webpage
		/// </summary>
		FLAG_HYPERLINK_FIELD = 32,
		/// <summary>
		/// flags a date value as already adjusted
		/// </summary>
		FLAG_NO_TZ_ADJUST = 64,
		FLAG_SOURCEISHREF = 128,
		/// <summary>
		/// places a link button in the cell
		/// </summary>
		FLAG_LINKBUTTON_FIELD = 256,
		/// <summary>
		/// the cell content is aligned to the right
		/// </summary>
		FLAG_ALIGN_RIGHT = 512,
		/// <summary>
		/// the cell content is centered
		/// </summary>
		FLAG_ALIGN_CENTER = 1024
	}

	#endregion ListControlFlags enum

	#region TimeList class

	[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
	public class TimeList : Panel
	{
		/// <summary>
		/// Loop bound for every column pass; it must equal the element count of each of the five
		/// column lists, which is why only AddColumnInfo increments it and only Reset zeroes it
		/// alongside clearing the lists.
		/// </summary>
		private int _NumberOfColumns;

		private bool _HideScrollBars;
		public bool DefaultSelectFirstRow
		{
			get
			{
				return _bDefaultSelectFirstRow;
			}

			set
			{
				this._bDefaultSelectFirstRow = value;
			}
		}

		/// <summary>
		/// When true and no row id is selected, DrawTableContent highlights the first data row (if
		/// its status is normal) and writes that row's id into the hidden selection field.
		/// </summary>
		private bool _bDefaultSelectFirstRow = false;
		/// <summary>
		/// When true, doVScrollBar, doHScrollBar and sizeVScrollBar emit nothing, but the wrapper
		/// table cells and clipping divs are still rendered at their reduced sizes.
		/// </summary>
		public bool HideScrollbars
		{
			get
			{
				return _HideScrollBars;
			}

			set
			{
				_HideScrollBars = value;
			}
		}

		/// <summary>
		/// Clears column definitions and the stored selection, but leaves DataSource, business
		/// hours and the _SetSelectedRow marker as they were.
		/// </summary>
		public void Reset()
		{
			_arColumnHeaders.Clear();
			_arColumnSources.Clear();
			_arColumnWidths.Clear();
			_arColumnFlags.Clear();
			_arColumnDigits.Clear();
			_NumberOfColumns = 0;
			this._SelectedRow = "";
		}

		public void AddColumnInfo(string sColumnSource, string sHeader, int iWidth)
		{
			this.AddColumnInfo(sColumnSource, sHeader, iWidth, ListControlFlags.FLAG_NONE, -1);
		}

		public void AddColumnInfo(string sColumnSource, string sHeader, int iWidth, ListControlFlags Flag)
		{
			this.AddColumnInfo(sColumnSource, sHeader, iWidth, Flag, -1);
		}

		/// <summary>
		/// sHeader is used as a resource key, not display text; its localized string is what
		/// DrawTableHeader shows. iDigits is only read when FLAG_DECIMAL_FORMAT is set, and the
		/// default -1 makes StripDecimals keep just the integer part.
		/// </summary>
		public void AddColumnInfo(string sColumnSource, string sHeader, int iWidth, ListControlFlags Flag, int iDigits)
		{
			_arColumnHeaders.Add(Strings.ResourceManager.GetString(sHeader));
			_arColumnSources.Add(sColumnSource);
			_arColumnWidths.Add(iWidth);
			_arColumnFlags.Add(Flag);
			_arColumnDigits.Add(iDigits);
			_NumberOfColumns++;
		}

		/// <summary>
		/// Parallel lists: index i in each one describes the same column, in the order columns were
		/// added, and that order is the cell order in the header and body.
		/// </summary>
		private ArrayList _arColumnWidths = new ArrayList();
		private ArrayList _arColumnHeaders = new ArrayList();
		private ArrayList _arColumnSources = new ArrayList();
		private ArrayList _arColumnFlags = new ArrayList();
		private ArrayList _arColumnDigits = new ArrayList();

		#region BusinessHours 'end points'

		private DateTime _BusinessBegins;
		private DateTime _BusinessEnds;
		private DateTime _Date;

		public DateTime BusinessBegins
		{
			get
			{
				return this._BusinessBegins;
			}

			// Keeps only the time of day and puts it on the current Date, so a value at 08:30 on
			// any day is stored as Date plus 8 h 30 min.
			set
			{
				this._BusinessBegins = this.Date.Add(value.TimeOfDay);
			}
		}

		public DateTime BusinessEnds
		{
			get
			{
				return this._BusinessEnds;
			}

			set
			{
				this._BusinessEnds = this.Date.Add(value.TimeOfDay);
			}
		}

		public DateTime Date
		{
			get
			{
				return this._Date;
			}

			// Truncates to midnight first, then re-assigns both end points through their setters.
			// Those setters read only TimeOfDay, so the end points move to the new day and keep
			// their times; setting _Date afterwards would attach them to the old day.
			set
			{
				this._Date = value.Date;
				this.BusinessBegins = this._BusinessBegins;
				this.BusinessEnds = this._BusinessEnds;
			}
		}

		#endregion BusinessHours 'end points'

		private DataTable _data;
		public virtual object DataSource
		{
			get
			{
				return _data;
			}

			// The four column-name fields must be set before any assignment, or this throws. A
			// DataTable is kept as the same instance; a DataSet is merged into one table by
			// ConsolidateDSToDT; any other non-null type throws ArgumentException.
			set
			{
				if (this.BeginColumnName == null || this.BeginColumnName == string.Empty)
				{
					throw new System.NullReferenceException("BeginColumnName property must be specified.");
				}

				if (this.EndColumnName == null || this.EndColumnName == string.Empty)
				{
					throw new System.NullReferenceException("EndColumnName property must be specified.");
				}

				if (this.NameColumnName == null || this.NameColumnName == string.Empty)
				{
					throw new System.NullReferenceException("NameColumnName property must be specified.");
				}

				if (this.PkColumnName == null || this.PkColumnName == string.Empty)
				{
					throw new System.NullReferenceException("PkColumnName property must be specified.");
				}

				if (value != null && !(value is System.Data.DataTable) && !(value is System.Data.DataSet))
				{
					throw new ArgumentException("DataSource must be of a type 'System.Data.DataTable' or 'System.Data.DataSet'.");
				}
				else if (value is System.Data.DataTable)
				{
					_data = (System.Data.DataTable)value;
				}
				else if (value is System.Data.DataSet)
				{
					System.Data.DataSet ds = (System.Data.DataSet)value;
					this._data = TimeList.ConsolidateDSToDT(ref ds);
				}
				else
				{
					object input = value;
					ListControl.getMeADataTableFromThisArrayOfStuff(ref input);
				}
			}
		} // end public virtual object DataSource

		/// <summary>
		/// With several tables, builds a new table using only the first table's columns and imports
		/// the rows of every table, the first included; ImportRow copies values by column name, so
		/// columns absent from the first table are dropped. For example, tables of 3 and 2 rows
		/// give 5 rows. One table is returned as is, and zero tables give null.
		/// </summary>
		internal static DataTable ConsolidateDSToDT(ref System.Data.DataSet input)
		{
			System.Data.DataSet inputDS = input;
			if (inputDS.Tables.Count > 1)
			{
				DataTable dtUnionSources = new DataTable();
				TimeList.CopyTableColumns(inputDS.Tables[0], ref dtUnionSources);

				for (int i = 0; i < inputDS.Tables.Count; i ++)
					for (int j = 0; j < inputDS.Tables[i].Rows.Count; j ++)
						dtUnionSources.ImportRow(inputDS.Tables[i].Rows[j]);

				return dtUnionSources;
			}
			else if (inputDS.Tables.Count == 1)
			{
				return inputDS.Tables[0];
			}
			else return null;
		}

		/// <summary>
		/// Copies only each column's name and data type; keys, constraints, defaults and
		/// expressions are not copied.
		/// </summary>
		private static void CopyTableColumns(System.Data.DataTable src, ref System.Data.DataTable dest)
		{
			for (int i = 0; i < src.Columns.Count; i ++)
				dest.Columns.Add(src.Columns[i].ColumnName, src.Columns[i].DataType);
		}

		#region Language/View-specific variables

		/// <summary>
		/// Every data row must have an Int32 "status" column: 3 marks a conflict, 2 a gap, and any
		/// other value is rendered as a normal white row.
		/// </summary>
		private const string COL_STATUS = "status";
		private const int STATUS_NORMAL = 1;
		private const int STATUS_GAP = 2;
		private const int STATUS_CONFLICT = 3;

		#endregion View-specific variables

		private string _EmptyMessage;
		private HorizontalAlign _Alignment;
		private string _RowIdent;
		private bool _SubmitOnClick;
		private string _HyperlinkText;
		private string _HyperlinkHeader;
		private int _HyperlinkWidth;
		private string _URL;
		/// <summary>
		/// Holds the full row control id, "&lt;ID&gt;_row_&lt;ident&gt;", the same form
		/// DrawTableContent builds for row.ID, so selection is matched by plain string equality.
		/// </summary>
		private string _SelectedRow = "";
		/// <summary>
		/// Set once SelectedRow is assigned in code during this request; it makes OnLoad and
		/// OnPreRender ignore the posted hidden-field value.
		/// </summary>
		private bool _SetSelectedRow;

		private bool _PreserveSelection = true;

		public string EmptyMessage
		{
			get
			{
				return _EmptyMessage;
			}

			set
			{
				_EmptyMessage = value;
			}
		}

		public HorizontalAlign Alignment
		{
			get
			{
				return _Alignment;
			}

			set
			{
				_Alignment = value;
			}
		}

		public string RowIdent
		{
			get
			{
				return _RowIdent;
			}

			set
			{
				_RowIdent = value;
			}
		}

		public bool SubmitOnClick
		{
			get
			{
				return _SubmitOnClick;
			}

			set
			{
				_SubmitOnClick = value;
			}
		}

		public string HyperlinkText
		{
			get
			{
				return _HyperlinkText;
			}

			set
			{
				_HyperlinkText = value;
			}
		}

		public string HyperlinkHeader
		{
			get
			{
				return _HyperlinkHeader;
			}

			set
			{
				_HyperlinkHeader = value;
			}
		}

		public int HyperlinkWidth
		{
			get
			{
				return _HyperlinkWidth;
			}

			set
			{
				_HyperlinkWidth = value;
			}
		}

		public string URL
		{
			get
			{
				return _URL;
			}

			set
			{
				_URL = value;
			}
		}

		public string SelectedRow
		{
			get
			{
				// Returns the text after the last underscore: "tl1_row_42" gives "42". An empty id
				// gives "", because LastIndexOf returns -1 and Substring(0) keeps the whole
				// string.
				return _SelectedRow.Substring(_SelectedRow.LastIndexOf("_") + 1);
			}

			set
			{
				// A null value throws here. An empty value clears the selection, and either way
				// the selection counts as set by code for this request.
				if (value.Equals(string.Empty))
					_SelectedRow = "";
				else
					_SelectedRow = this.ID + "_row_" + value;
				_SetSelectedRow = true;
			}
		}

		public bool PreserveSelection
		{
			get
			{
				return _PreserveSelection;
			}

			set
			{
				_PreserveSelection = value;
			}
		}

		/// <summary>
		/// DataSource's setter requires this and the next three fields to be non-empty before it
		/// accepts data.
		/// </summary>
		public string BeginColumnName;

		public string EndColumnName;

		public string NameColumnName;

		public string PkColumnName;

		/// <summary>
		/// Control sizes are copied from Height and Width in OnPreRender. The 23 px scrollbar
		/// allowance and the 14 px header allowance are subtracted when the clipping divs are
		/// sized: a 300 px high control gives a 277 px outer clip and a 263 px body clip.
		/// </summary>
		private Unit _iControlHeight = 0;
		private Unit _iControlWidth = 0;
		private int _iDataHeight = 0;
		private int _iDataWidth = 0;
		private int _iRowHeight = 15;
		private const int _iScrollBarSize = 23;
		private const int _iHeaderRowSize = 14;

		public TimeList() : base()
		{
		}

		/// <summary>
		/// Restores the selection posted back in the hidden field unless code already chose one;
		/// the ?? "" keeps _SelectedRow non-null when no form value exists, as on a first GET.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (_PreserveSelection && !_SetSelectedRow)
				_SelectedRow = this.Page.Request.Form[this.ID + "_SelectedRow"] ?? "";
		}

		/// <summary>
		/// Opens the outer bordered table, its first row and first cell. Each later helper closes
		/// or opens cells in turn, so the call sequence in OnPreRender must stay as it is for the
		/// tags to balance.
		/// </summary>
		private void beginTableWrapper()
		{
			LiteralControl wrapper =
				new LiteralControl("<table border='1' style='"
				                   + "width:" + this._iControlWidth.Value + "px;"
				                   + "height:" + this._iControlHeight.Value + "px;"
				                   + "border-collapse:collapse;'>"
				                   + "<tr>"
				                   + "<td style='text-align:left;vertical-align:top;'>");
			this.Controls.Add(wrapper);
		}

		/// <summary>
		/// Ends the data cell and opens a second cell in the same row, which holds the vertical
		/// scrollbar.
		/// </summary>
		private void vScrollTableSection()
		{
			LiteralControl wrapper = new LiteralControl("</td>" +
			                                            "<td style='" +
			                                            "text-align:left;" +
			                                            "vertical-align:top;'>");
			this.Controls.Add(wrapper);
		}

		/// <summary>
		/// Emits the silver cell after the horizontal scrollbar, the last cell before
		/// endTableWrapper closes the table.
		/// </summary>
		private void doLeftoverTD()
		{
			LiteralControl wrapper = new LiteralControl("<td style='" +
			                                            "background-color:silver;" +
			                                            "'>" +
			                                            "</td>");
			this.Controls.Add(wrapper);
		}

		/// <summary>
		/// Ends the vertical-scrollbar cell and the first row, then opens the second row's first
		/// cell for the horizontal scrollbar.
		/// </summary>
		private void hScrollTableSection()
		{
			LiteralControl wrapper = new LiteralControl("</td>" +
			                                            "</tr>" +
			                                            "<tr>" +
			                                            "<td style='" +
			                                            "text-align:left;" +
			                                            "vertical-align:top;'>");
			this.Controls.Add(wrapper);
		}

		private void endTableWrapper()
		{
			LiteralControl wrapper = new LiteralControl("</td></tr></table>");
			this.Controls.Add(wrapper);
		}

		private void closeOuterDivs()
		{
			LiteralControl wrapper = new LiteralControl("</div></div>");
			this.Controls.Add(wrapper);
		}

		/// <summary>
		/// Closes vcontainer and vcontent, the two divs opened by doInnerDivs.
		/// </summary>
		private void closeInnerDivs()
		{
			LiteralControl wrapper = new LiteralControl("</div></div>");
			this.Controls.Add(wrapper);
		}

		/// <summary>
		/// vcontainer clips the body to the control height minus 23 and 14 px, which leaves room
		/// for the scrollbar and the header above it; vscroll moves vcontent inside it by id.
		/// Substring(2,6) needs a color Name at least eight characters long, or it throws.
		/// </summary>
		private void doInnerDivs()
		{
			string ID = this.ID;
			LiteralControl wrapper =
				new LiteralControl("<div id='" + ID + "vcontainer' style='"
				                   + "position:relative;"
				                   + "overflow:hidden;"
				                   + "padding:0 0 0 0;"
				                   + "background-color:#" +DrawingColors.NeutralColor.Name.Substring(2,6) + ";"
				                   + "height:" + (this._iControlHeight.Value - _iScrollBarSize - _iHeaderRowSize) + "px;'>" +
				                   "<div id='" + ID + "vcontent' style='" +
				                   "position:relative;" +
				                   "padding:0 0 0 0;" +
				                   "width:" + this._iDataWidth + "px;'>");

			this.Controls.Add(wrapper);
		}

		/// <summary>
		/// hcontainer clips to the control size less 23 px each way, while hcontent is as wide as
		/// the data. Because the header and the body divs are placed inside hcontent, horizontal
		/// scrolling moves header and body together, while vertical scrolling moves only the body.
		/// </summary>
		private void doOuterDivs()
		{
			string ID = this.ID;
			LiteralControl wrapper =
				new LiteralControl("<div id='" + ID + "hcontainer' style='"
				                   + "position:relative;"
				                   + "overflow:hidden;"
				                   + "padding:0 0 0 0;"
				                   + "background-color:#" +DrawingColors.NeutralColor.Name.Substring(2,6) + ";"
				                   + "width:" + (this._iControlWidth.Value - _iScrollBarSize) + "px;"
				                   + "height:" + (this._iControlHeight.Value - _iScrollBarSize) + "px;' >" +
				                   "<div id='" + ID + "hcontent' style='" +
				                   "position:relative;" +
				                   "padding:0 0 0 0;" +
				                   "width:" + this._iDataWidth + "px;'>");
			this.Controls.Add(wrapper);
		}

		/// <summary>
		/// Builds a native scrollbar: a 17 px clipping div around an overflow:scroll div whose
		/// onscroll passes scrollTop and the vcontent and vcontainer ids to vscroll. The scroll div
		/// is 16 px taller than its clip, so its bottom edge is hidden. vscrollspace starts at 0 px
		/// high, and its id is handed to addDataGrid.
		/// </summary>
		private void doVScrollBar()
		{
			if (!_HideScrollBars)
			{
				string ID = this.ID;
				System.Text.StringBuilder html = new System.Text.StringBuilder();
				html.Append("<div style='" +
				            "position:relative;" +
				            "overflow:hidden;" +
				            "left:0;" +
				            "top:0;" +
				            "width:17px;" +
				            "height:" + (this._iControlHeight.Value - _iScrollBarSize) + "px;" +
				            "padding:0 0 0 0;" +
				            "z-index:4;'>");
				html.Append("<div id='" + ID + "vscrollbar' style='" +
				            "position:relative;" +
				            "overflow:scroll;" +
				            "left:0;" +
				            "top:0;" +
				            "width:17px;" +
				            "height:" + (this._iControlHeight.Value - 7) +"px;" +
				            "padding:0 0 0 0;" +
				            "z-index:4;' " +
				            "onscroll=\"javascript:vscroll(this.scrollTop, this, '" + ID + "vcontent', '" + ID + "vcontainer' );\"  >");

				html.Append("<div id='" + ID + "vscrollspace' style='" +
				            "position:relative;" +
				            "left:0;" +
				            "top:0;" +
				            "height:0px;" +
				            "width:5px;" +
				            "padding:0 0 0 0;" +
				            "z-index:4;'>");
				html.Append("</div></div></div>");
				LiteralControl wrapper = new LiteralControl(html.ToString());
				this.Controls.Add(wrapper);
			}
		}

		/// <summary>
		/// Mirror of doVScrollBar on the horizontal axis: scrollLeft and the hcontent and
		/// hcontainer ids go to hscroll, and hscrollspace starts at 0 px wide.
		/// </summary>
		private void doHScrollBar()
		{
			if (!_HideScrollBars)
			{
				string ID = this.ID;
				System.Text.StringBuilder html = new System.Text.StringBuilder();
				html.Append("<div style='" +
				            "position:relative;" +
				            "overflow:hidden;" +
				            "left:0;" +
				            "top:0;" +
				            "width:" + (this._iControlWidth.Value - _iScrollBarSize) + "px;" +
				            "height:17px;" +
				            "padding:0 0 0 0;'>");
				html.Append("<div id='" + ID + "hscrollbar' style='" +
				            "position:relative;" +
				            "overflow:scroll;" +
				            "left:0;" +
				            "top:0;" +
				            "width:" + (this._iControlWidth.Value - 7) + "px;" +
				            "height:17px;" +
				            "padding:0 0 0 0;' " +
				            "onscroll=\"javascript:hscroll(this.scrollLeft, this, '" + ID + "hcontent', '" + ID + "hcontainer');\"  >");
				html.Append("<div id='" + ID + "hscrollspace' style='" +
				            "position:relative;" +
				            "left:0;" +
				            "top:0;" +
				            "height:5px;" +
				            "width:0px;" +
				            "padding:0 0 0 0;'>");

				html.Append("</div></div></div>");
				LiteralControl wrapper = new LiteralControl(html.ToString());
				this.Controls.Add(wrapper);
			}
		}

		/// <summary>
		/// Emits inline script passing all eight element ids to addDataGrid; it is added last so
		/// every one of those elements comes before it in the markup.
		/// </summary>
		private void sizeVScrollBar()
		{
			if (!_HideScrollBars)
			{
				string ID = this.ID;
				LiteralControl wrapper = new LiteralControl("<script type='text/javascript' language='javascript'>" +
				                                            "addDataGrid( '" + ID + "hcontainer', " +
				                                            "'" + ID + "hcontent', " +
				                                            "'" + ID + "hscrollbar', " +
				                                            "'" + ID + "hscrollspace', " +
				                                            "'" + ID + "vcontainer', " +
				                                            "'" + ID + "vcontent', " +
				                                            "'" + ID + "vscrollbar', " +
				                                            "'" + ID + "vscrollspace' );" +
				                                            "</script>");
				this.Controls.Add(wrapper);
			}
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			// The data width sums every column's width, hidden columns included, plus the
			// hyperlink column width.
			for (int i = 0; i < this._NumberOfColumns; i ++)
				_iDataWidth += (int)_arColumnWidths[i];
			_iDataWidth += _HyperlinkWidth;

			_iControlHeight = this.Height;
			_iControlWidth = this.Width;

			if (_iControlWidth.Type != UnitType.Pixel)
				throw new System.ApplicationException("Error:  Programmer error.  List control width must be fixed pixel width.");

			// Data narrower than the control is widened to fill it. If the pixel value is
			// fractional, say 300.5, int.Parse fails on "300.5" and the catch sets the data width
			// to 0.
			try
			{
				if (_iDataWidth < _iControlWidth.Value)
				{
					_iDataWidth = int.Parse(_iControlWidth.Value.ToString());
				}
			}
			catch
			{
				_iDataWidth = 0;
			}

			// A selection chosen in code, or no preservation, gets an empty hidden field that
			// DrawTableContent's script fills; otherwise the posted value is read again and
			// written back unchanged.
			if (!_PreserveSelection || _SetSelectedRow)
			{
				this.Page.ClientScript.RegisterHiddenField(this.ID + "_SelectedRow", "");
			}
			else
			{
				_SelectedRow = this.Page.Request.Form[this.ID + "_SelectedRow"];
				this.Page.ClientScript.RegisterHiddenField(this.ID + "_SelectedRow", _SelectedRow);
			}

			// Order matters: the header sits inside the outer divs but above the inner divs, so it
			// does not move with vertical scrolling.
			this.beginTableWrapper();
			this.doOuterDivs();
			this.doHeader();
			this.doInnerDivs();
			this.doContent();
			this.closeInnerDivs();
			this.vScrollTableSection();
			this.doVScrollBar();
			this.hScrollTableSection();
			this.doHScrollBar();
			this.doLeftoverTD();
			this.endTableWrapper();
			this.sizeVScrollBar();
		}

		private void doContent()
		{
			Table container = new Table();
			container.CssClass = "listTableStyle";
			container.GridLines = GridLines.Both;
			container.CellPadding = 0;
			container.CellSpacing = 0;
			// The body table is the control width less the 23 px scrollbar allowance.
			container.Width = Unit.Pixel(Convert.ToInt32(_iControlWidth.Value) - _iScrollBarSize);

			// DBNull.Equals here resolves to the static object.Equals, so this tests for a null
			// table; a null or empty table gets a single message row.
			if (DBNull.Equals(null, this._data) || this._data.Rows.Count <= 0)
			{
				this.DrawBlankRow(ref container);
				_iDataHeight = 0;
			}
			else
			{
				this.DrawTableContent(ref container);
				// Body height is rows times 15 px, so 20 rows give 300 px.
				_iDataHeight = this._data.Rows.Count * _iRowHeight;
			}

			this.Controls.Add(container);
		}

		/// <summary>
		/// Builds the header as a separate one-row table so it stays outside vcontainer; its width
		/// is the data width.
		/// </summary>
		private void doHeader()
		{
			Table header = new Table();
			header.CssClass = "listTableStyle";
			header.GridLines = GridLines.Vertical;
			header.CellPadding = 0;
			header.CellSpacing = 0;
			header.Width = Unit.Pixel(_iDataWidth);
			header.Rows.Add(this.DrawTableHeader());
			this.Controls.Add(header);

		}

		/// <summary>
		/// A single cell spans every registered column, hidden ones included, plus one when a
		/// hyperlink column is shown: 4 columns with a hyperlink give a span of 5.
		/// </summary>
		private void DrawBlankRow(ref Table table)
		{
			TableRow blankRow = new TableRow();
			blankRow.CssClass = "smalltext";
			int iOffset = ((_HyperlinkText != "") && (_HyperlinkText != null)) ? 1 : 0;
			TableCell emptyCell = new TableCell();
			emptyCell.ColumnSpan = this._NumberOfColumns + iOffset;
			emptyCell.Text = this._EmptyMessage;

			blankRow.Cells.Add(emptyCell);
			table.Rows.Add(blankRow);
		}

		/// <summary>
		/// The hyperlink header comes first and hidden columns are skipped, matching the cell order
		/// that DrawTableContent emits for each row.
		/// </summary>
		private TableRow DrawTableHeader()
		{

			TableRow headerRow = new TableRow();
			headerRow.CssClass = "listHeader";
			if ((this._HyperlinkText != null) && (this._HyperlinkText != ""))
			{
				TableCell headerCell = new TableCell();
				headerCell.HorizontalAlign = HorizontalAlign.Left;
				headerCell.Text = this._HyperlinkHeader;
				headerCell.Width = Unit.Pixel(this._HyperlinkWidth);
				headerRow.Cells.Add(headerCell);
			}
			for (int i = 0; i < this._NumberOfColumns; i ++)
				if (!ListControl.ContainsFlag((ListControlFlags)this._arColumnFlags[i], ListControlFlags.FLAG_HIDDEN_FIELD))
				{
					TableCell headerCell = new TableCell();
					headerCell.HorizontalAlign = HorizontalAlign.Left;
					headerCell.Text = (string)this._arColumnHeaders[i];
					headerCell.Width = Unit.Pixel((int)this._arColumnWidths[i]);
					headerRow.Cells.Add(headerCell);
				}
			return headerRow;
		}

		private void DrawTableContent(ref Table table)
		{
			// i counts data rows from 1; it is only used to find the first row for
			// DefaultSelectFirstRow.
			int i = 1;
			foreach (DataRow dr in this._data.Rows)
			{
				string SelectedRow = this._SelectedRow;
				TableRow row = new TableRow();
				// Row ids embed the RowIdent column value, so that column must exist, and rows
				// sharing a value get the same id and the same hidden-field names.
				row.ID = this.ID + "_row_" + dr[this._RowIdent];

				bool bShouldWhite = false;
				// Unboxing with (int) requires the status value to be stored as Int32; any other
				// stored type throws InvalidCastException.
				if ((int)dr[COL_STATUS] == STATUS_CONFLICT)
				{
					row.Attributes.Add("name", DrawingColors.AlertColor.Name);
				}
				else if ((int)dr[COL_STATUS] == STATUS_GAP)
				{
					row.Attributes.Add("name", DrawingColors.CautionColor.Name);
				}
				else
				{
					bShouldWhite = true;
					row.Attributes.Add("name", Color.White.Name);
				}
				// The status color name is kept in a "name" attribute that is rendered with the
				// row, and the back color is taken from that same name.
				row.BackColor = Color.FromName(row.Attributes["name"]);
				// Only normal rows get the selection color; conflict and gap rows keep their
				// status color but still set the hidden field. The script key is per control, and
				// the page keeps only the first block registered under a given key.
				if ((SelectedRow != null) && SelectedRow.Equals(row.ID))
				{
					if (bShouldWhite)
					{
						row.BackColor = DrawingColors.SelectedColor;
					}
					this.Page.ClientScript.RegisterClientScriptBlock(
						this.Page.GetType(),
						(this.ID + "SetHiddenField"),
						"<script type='text/javascript' language='javascript'>" +
						"document.getElementById('" + this.ID + "_SelectedRow').value = '" + HttpUtility.JavaScriptStringEncode(row.ID.ToString()) + "';</script>");
				}
				else
				{
					// First-row default applies only when nothing is selected, and only to the
					// first row, where i is 1.
					if (this._bDefaultSelectFirstRow)
					{
						if (SelectedRow == null || SelectedRow.Equals(""))
						{
							if (i == 1)
							{
								if (bShouldWhite)
								{
									row.BackColor = DrawingColors.SelectedColor;
								}
								this.Page.ClientScript.RegisterClientScriptBlock(
									this.Page.GetType(),
									(this.ID + "SetHiddenField"),
									"<script type='text/javascript' language='javascript'>" +
									"document.getElementById('" + this.ID + "_SelectedRow').value = '" + HttpUtility.JavaScriptStringEncode(row.ID.ToString()) + "';</script>");
							}
						}
					}
				}
				// With SubmitOnClick the click also posts back; the row id is JavaScript-encoded
				// before it is placed in the handler.
				if (this._SubmitOnClick)
				{
					row.Attributes.Add("onclick", "SelectRowAndSubmit('" + HttpUtility.JavaScriptStringEncode(row.ID.ToString()) + "', '" + this.ID + "');");
				}
				else
				{
					row.Attributes.Add("onclick", "SelectRow('" + HttpUtility.JavaScriptStringEncode(row.ID.ToString()) + "', '" + this.ID + "');");
				}
				row.CssClass = "smalltext";

				// This cell is created for every row but added only when HyperlinkText is
				// non-empty; every row links to the same URL.
				TableCell cell = new TableCell();
				cell.VerticalAlign = VerticalAlign.Middle;
				cell.Width = Unit.Pixel(_HyperlinkWidth);
				if ((this._HyperlinkText != null) && (!this._HyperlinkText.Equals("")))
				{
					System.Web.UI.WebControls.HyperLink hyperButton = new System.Web.UI.WebControls.HyperLink();
					hyperButton.CssClass = "hyperlink";
					hyperButton.NavigateUrl = this._URL;
					hyperButton.Text = _HyperlinkText;
					hyperButton.Height = cell.Height;
					cell.HorizontalAlign = HorizontalAlign.Left;
					cell.Controls.Add(hyperButton);
					row.Cells.Add(cell);
				}
				for (int ii = 0; ii < this._NumberOfColumns; ii ++)
				{
					// Hidden columns produce no cell; each value becomes a page hidden field named
					// "<rowid>_<source>".
					if (ListControl.ContainsFlag((ListControlFlags)this._arColumnFlags[ii], ListControlFlags.FLAG_HIDDEN_FIELD))
					{
						Object col = dr[(string)_arColumnSources[ii]];
						this.Page.ClientScript.RegisterHiddenField(row.ID + "_" + (string)this._arColumnSources[ii], col.ToString());
					}
					else
					{
						cell = new TableCell();
						cell.HorizontalAlign = HorizontalAlign.Left;
						cell.ID = row.ID + "_" + (string)this._arColumnSources[ii];
						Object col = dr[(string)_arColumnSources[ii]];
						// Database nulls render as empty cells, whatever the column type.
						if (DBNull.Value.Equals(col))
						{
							cell.Text = "";
						}
						else
							switch (Type.GetTypeCode(col.GetType()))
							{
								case TypeCode.DateTime:
									// Dates are formatted by ListControl using the column's flags.
									cell.Text = ListControl.GetDateString(ref col, (ListControlFlags)this._arColumnFlags[ii]);
									break;
								case TypeCode.Decimal:
									// FLAG_DECIMAL_FORMAT truncates via StripDecimals using the
									// column's registered digits; without it the default ToString
									// is used.
									if (ListControl.ContainsFlag((ListControlFlags)this._arColumnFlags[ii], ListControlFlags.FLAG_DECIMAL_FORMAT))
									{
										cell.Text = StripDecimals(ref col, (int)_arColumnDigits[ii]);
									}
									else
									{
										cell.Text = col.ToString();
									}
									break;
								case TypeCode.Double:
									if (ListControl.ContainsFlag((ListControlFlags)this._arColumnFlags[ii], ListControlFlags.FLAG_DECIMAL_FORMAT))
									{
										cell.Text = StripDecimals(ref col, (int)_arColumnDigits[ii]);
									}
									else
									{
										cell.Text = col.ToString();
									}
									break;
								case TypeCode.Boolean:
									cell.Text = this.GetBoolString(ref col);
									break;
								default:
									// By default text is HTML-encoded; FLAG_TEXT_CONTROL inserts
									// the string as markup.
									if (ListControl.ContainsFlag((ListControlFlags)this._arColumnFlags[ii], ListControlFlags.FLAG_TEXT_CONTROL))
									{
										cell.Text = col.ToString();
									}
									else
									{
										cell.Text = HttpUtility.HtmlEncode(col.ToString());
									}
									break;
							}
						cell.Width = Unit.Pixel((int)_arColumnWidths[ii]);
						row.Cells.Add(cell);
					}
				}
				table.Rows.Add(row);

				i ++;
			}
		}

		#region Functions, Boolean handled, DataTime handled in ListControl - StripDecimals

		/// <summary>
		/// Maps true and false to the localized YES and NO strings.
		/// </summary>
		private string GetBoolString(ref Object col)
		{
			if ((Boolean)col)
			{
				return Strings.YES;
			}
			else
			{
				return Strings.NO;
			}
		}

		/// <summary>
		/// Splits ToString output on '.', so a culture that uses ',' as decimal separator leaves
		/// the string whole. Digits truncate, never round: "12.3456" with 2 gives "12.34", with 5
		/// gives "12.3456", with -1 gives "12". A value below -1 makes Substring throw.
		/// </summary>
		private string StripDecimals(ref Object col, int iDigits)
		{
			char[] delim = new char[1] {'.'};
			string[] val = col.ToString().Split(delim);
			string sValue = val[0];
			if (val.Length > 1)
			{
				// iDigits == 0	=> Ignore float.Digits and just show the decimals without trailing zeros
				// iDigits == -1	=>	Ignore float.Digits and just show the integer part
				// else		=> truncate the decimals to float.Digits places

				if (iDigits == 0)
				{
					// The delimiter array is reused to trim trailing zeros: "12.3400" gives
					// "12.34", and "12.000" gives "12.", which the next step reduces to "12".
					delim[0] = '0';
					sValue += "." + val[1].TrimEnd(delim);
					if (sValue.Substring(sValue.Length-1, 1) == ".")
					{
						sValue = sValue.Substring(0, sValue.Length - 1);
					}
				}
				else if (iDigits != -1)
				{
					if (val[1].Length >= iDigits)
					{
						sValue += "." + val[1].Substring(0, iDigits);
					}
					else
					{
						sValue += "." + val[1];
					}
				}

			}

			return sValue;
		}

		#endregion Functions, Boolean handled, DataTime handled in ListControl - StripDecimals
	}

	#endregion TimeList class
}
