/*
 * Renders a fixed-pixel-width, scrollable grid of rows with an optional hyperlink column, hidden
 * per-row form fields and a row selection carried through a hidden form field. Callers register
 * columns with AddColumnInfo and set Data and the other properties before pre-render. Data of
 * several shapes is turned into a single DataTable. OnPreRender sums the column widths, reads the
 * control's Width and Height and registers the selection field. It then appends literal HTML and
 * Table controls to Controls in a fixed order: a wrapper table, clipping divs, a header table, a
 * content table, scrollbar divs and a script that calls addDataGrid. The per-column lists are
 * indexed by column number, and Reset clears all of them together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Drawing;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace WebControls.Controls
{
    [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
    public class ListControl : Panel
    {
        // the flags that we know about...
        public static bool ContainsFlag(ListControlFlags flags, ListControlFlags flag)
        {
            return ((flags & flag) == flag);
        }

        /// <summary>
        /// Widths, headers, flags and digits each get exactly one entry per AddColumnInfo call, so
        /// index c refers to the same column in all four lists.
        /// </summary>
        private System.Collections.Generic.List<int> _arColumnWidths = new List<int>();
        private System.Collections.Generic.List<string> _arColumnHeaders = new List<string>();
        /// <summary>
        /// Receives an entry only for a non-empty source, so it lines up with the other lists only
        /// when either every column has a source or none does. DrawTableContent switches to lookup
        /// by name as soon as this list holds any entry.
        /// </summary>
        private System.Collections.Generic.List<string> _arColumnSources = new List<string>();
        private System.Collections.Generic.List<ListControlFlags> _arColumnFlags = new List<ListControlFlags>();
        /// <summary>
        /// Holds -1 when the caller gives no digit count. The value is passed to the number
        /// formatter only for columns flagged FLAG_DECIMAL_FORMAT.
        /// </summary>
        private System.Collections.Generic.List<int> _arColumnDigits = new List<int>();

        [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = true)]
        public bool DefaultSelectFirstRow
        {
            get { return _bDefaultSelectFirstRow; }
            set { _bDefaultSelectFirstRow = value; }
        }

        [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = true)]
        public bool HideScrollbars
        {
            get { return _HideScrollBars; }
            set { _HideScrollBars = value; }
        }

        /// <summary>
        /// Clears the column definitions, the column count and the stored selection. Data, the
        /// hyperlink settings and the flag that marks a selection made in code are left as they
        /// are.
        /// </summary>
        public void Reset()
        {
            _arColumnHeaders.Clear();
            _arColumnSources.Clear();
            _arColumnWidths.Clear();
            _arColumnFlags.Clear();
            _arColumnDigits.Clear();
            _NumberOfColumns = 0;
            _SelectedRow = "";
        }

        /*
         * Adds a column to the control.  Returns the index of the 
         * newly added column.  First column is 0.  The control
         * renders the columns starting with leftmost column
         * 
         * sHeader = column header text, displayed as column title
         * iWidth = width of column
         * 
         * the two int params are readily read back on the client to
         * determine column widths.  And we'll also need them
         * when we add data
         * */
        public void AddColumnInfo(string sHeader, int iWidth)
        {
            // Every overload ends in the six-argument version. The defaults are an empty source
            // (lookup by position), FLAG_NONE and -1 digits.
            AddColumnInfo("", sHeader, iWidth);
        }

        public void AddColumnInfo(string sHeader, int iWidth, ListControlFlags Flag)
        {
            AddColumnInfo("", sHeader, iWidth, Flag);
        }

        public void AddColumnInfo(string sHeader, int iWidth, ListControlFlags Flag, int iDigits)
        {
            AddColumnInfo("", sHeader, iWidth, Flag, iDigits);
        }

        public void AddColumnInfo(string sColumnSource, string sHeader, int iWidth)
        {
            AddColumnInfo(sColumnSource, sHeader, iWidth, ListControlFlags.FLAG_NONE);
        }

        public void AddColumnInfo(string sColumnSource, string sHeader, int iWidth, ListControlFlags Flag)
        {
            AddColumnInfo(sColumnSource, sHeader, iWidth, Flag, -1);
        }

        public void AddColumnInfo(string sColumnSource, string sHeader, int iWidth, ListControlFlags Flag, int iDigits)
        {
            // The header argument is used as a resource key, and the localized text is stored
            // instead of the argument. ResourceManager.GetString returns null for a key with no
            // resource, which then becomes the header cell's text.
            _arColumnHeaders.Add(RT.Localization.Strings.ResourceManager.GetString(sHeader));
            // An empty source means values are read by position. A null source throws here.
            if (sColumnSource.Length > 0)
            {
                _arColumnSources.Add(sColumnSource);
            }
            _arColumnWidths.Add(iWidth);
            _arColumnFlags.Add(Flag);
            _arColumnDigits.Add(iDigits);
            // This count is the loop bound for the header, content and blank-row drawing. It
            // counts calls, including hidden-field columns.
            _NumberOfColumns++;
        }

        // build a table from an array or list of objects
        internal static DataTable getMeADataTableFromThisArrayOfStuff(ref Object val)
        {
            Array a = null;

            if (val != null)
            {
                if (val is Array)
                    a = (Array)val;
                else if (val is System.Collections.ArrayList)
                    a = ((ArrayList)val).ToArray();
                else if (val.GetType().IsGenericType)
                {
                    IList l = (IList)val;
                    a = new object[l.Count];
                    l.CopyTo(a, 0);
                }
            }

            if (a != null && a.Length > 0)
            {
                DataTable tbl = new DataTable();

                // GetMembers also returns methods, constructors and events. The switch ignores
                // them, so only fields and properties become columns.
                MemberInfo[] mi = a.GetValue(0).GetType().GetMembers();
                foreach (MemberInfo mi1 in mi)
                {
                    switch (mi1.MemberType)
                    {
                        case MemberTypes.Field:
                            FieldInfo fi = a.GetValue(0).GetType().GetField(mi1.Name);
                            tbl.Columns.Add(fi.Name, fi.FieldType);
                            break;
                        case MemberTypes.Property:
                            PropertyInfo pi = a.GetValue(0).GetType().GetProperty(mi1.Name);
                            // Write-only properties get no column.
                            if (pi.CanRead)
                                tbl.Columns.Add(pi.Name, pi.PropertyType);
                            break;
                    }
                }

                for (int i = 0; i < a.Length; i++)
                {
                    DataRow dr = tbl.NewRow();
                    // j walks every member, while k advances only for fields and properties, so k
                    // follows the order in which columns were created above.
                    int j = 0, k = 0;
                    for (j = 0; j < mi.Length; j++)
                    {
                        switch (mi[j].MemberType)
                        {
                            case MemberTypes.Field:
                                // Field and property info always come from element 0's type, so
                                // every element must be of that type or derive from it for the
                                // reflection reads to succeed.
                                FieldInfo fi = a.GetValue(0).GetType().GetField(mi[j].Name);
                                dr[k++] = fi.GetValue(a.GetValue(i));
                                break;
                            case MemberTypes.Property:
                                PropertyInfo pi = a.GetValue(0).GetType().GetProperty(mi[j].Name);
                                dr[k++] = pi.GetValue(a.GetValue(i), null);
                                break;
                        }
                    }
                    tbl.Rows.Add(dr);
                }

                return tbl;
            }
            return null;
        }

        /// <summary>
        /// The setter turns whatever is assigned into a DataTable, and the getter returns that
        /// table rather than the original object. A DataSet is passed to
        /// TimeList.ConsolidateDSToDT. Any other value goes through the array conversion, so an
        /// unsupported type or an empty collection leaves _data null, and the control then shows
        /// the empty-message row.
        /// </summary>
        public object Data
        {
            get { return _data; }
            set
            {
                if (value is DataTable)
                {
                    _data = (DataTable)value;
                }
                else if (value is DataSet)
                {
                    DataSet ds = (DataSet)value;
                    _data = TimeList.ConsolidateDSToDT(ref ds);
                }
                else
                {
                    // Copied into a local because a property value cannot be passed by ref.
                    object val = value;
                    _data = getMeADataTableFromThisArrayOfStuff(ref val);
                }
            }
        }

        [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = true)]
        public string EmptyMessage
        {
            get { return _EmptyMessage; }
            set { _EmptyMessage = value; }
        }

        [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = true)]
        public HorizontalAlign Alignment
        {
            get { return _Alignment; }
            set { _Alignment = value; }
        }

        /// <summary>
        /// Names the DataRow column whose value is appended to each row's element id. When the data
        /// has rows, it must name an existing column.
        /// </summary>
        [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = true)]
        public string RowIdent
        {
            get { return _RowIdent; }
            set { _RowIdent = value; }
        }

        [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = true)]
        public bool SubmitOnClick
        {
            get { return _SubmitOnClick; }
            set { _SubmitOnClick = value; }
        }

        [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = true)]
        public string HyperlinkText
        {
            get { return _HyperlinkText; }
            set { _HyperlinkText = value; }
        }

        [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = true)]
        public string HyperlinkHeader
        {
            get { return _HyperlinkHeader; }
            set { _HyperlinkHeader = value; }
        }

        [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = true)]
        public int HyperlinkWidth
        {
            get { return _HyperlinkWidth; }
            set { _HyperlinkWidth = value; }
        }
        [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = true)]
        public string URL
        {
            get { return _URL; }
            set { _URL = value; }
        }

        /// <summary>
        /// Returns only the text after the last underscore of the stored row element id, which is
        /// the RowIdent value. For example, for control ID "grid" and stored "grid_row_42" it
        /// returns "42". A RowIdent value that contains an underscore comes back only as its last
        /// part.
        /// </summary>
        [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = true)]
        public string SelectedRow
        {
            get
            {
                // Once the selection has been set in code, the posted form value is never
                // consulted.
                if (_SetSelectedRow)
                {
                    return _SelectedRow.Substring(_SelectedRow.LastIndexOf("_") + 1);
                }
                else
                {
                    if (_SelectedRow.Length == 0)
                    {
                        // Reads the hidden field posted back under ID + "_SelectedRow" on first
                        // access and caches it. A missing field gives null, which is turned into
                        // an empty string so the Length checks below hold.
                        _SelectedRow = (string)Page.Request.Form[ID + "_SelectedRow"];
                        if (_SelectedRow == null)
                            _SelectedRow = "";
                    }

                    if (_SelectedRow.Length > 0)
                    {
                        return _SelectedRow.Substring(_SelectedRow.LastIndexOf("_") + 1);
                    }
                    else
                    {
                        return "";
                    }
                }
            }
            // Stores the full row element id, ID + "_row_" + value, so DrawTableContent can
            // compare it directly with each row's tr.ID. An empty value clears the selection, and
            // a null value throws on Equals. Setting _SetSelectedRow makes OnPreRender register
            // the hidden field empty, so this value reaches the client only through the script
            // registered for the matching row.
            set
            {
                if (value.Equals(string.Empty))
                    _SelectedRow = "";
                else
                    _SelectedRow = ID + "_row_" + value;
                _SetSelectedRow = true;
            }
        }

        [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = true)]
        public bool PreserveSelection
        {
            get { return _PreserveSelection; }
            set { _PreserveSelection = value; }
        }

        private int _NumberOfColumns;
        private bool _HideScrollBars;
        private bool _bDefaultSelectFirstRow = false;
        private System.Data.DataTable _data;
        private string _EmptyMessage;
        private System.Web.UI.WebControls.HorizontalAlign _Alignment;
        private string _RowIdent;
        private bool _SubmitOnClick;
        private string _HyperlinkText;
        private string _HyperlinkHeader;
        private int _HyperlinkWidth;
        private string _URL;
        private bool _SetSelectedRow;
        private string _SelectedRow = "";
        /// <summary>
        /// Defaults to true, so a selection posted back from the client is highlighted again on the
        /// next render unless one was set in code.
        /// </summary>
        bool _PreserveSelection = true;

        /// <summary>
        /// Sum of the column widths plus the hyperlink width, computed in OnPreRender. It sets the
        /// width of the header table and of both content divs.
        /// </summary>
        private int _iDataWidth;
        private int _iDataHeight;
        /// <summary>
        /// Copied from Height and Width in OnPreRender and zero until then.
        /// </summary>
        private Unit _iControlHeight = 0;
        private Unit _iControlWidth = 0;
        /// <summary>
        /// Pixel allowance subtracted from the control's width and height to leave room for the
        /// scrollbars.
        /// </summary>
        private const int _iScrollBarSize = 23;
        /// <summary>
        /// Height reserved above the vertical clipping container for the header row.
        /// </summary>
        private const int _iHeaderRowSize = 14;
        /// <summary>
        /// Used only to compute _iDataHeight as rows times 15; for example, 10 rows gives 150.
        /// </summary>
        private int _iRowHeight = 15;

        public ListControl()
		{
        }

        override protected void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        /// <summary>
        /// Opens the bordered wrapper table. In OnPreRender's order, its first cell takes the
        /// header and data divs, the next cell the vertical scrollbar, a second row the horizontal
        /// scrollbar, and doLeftoverTD adds a silver filler cell after it.
        /// </summary>
        private void beginTableWrapper()
        {
            // Unit.Value is a double; a whole number such as 400 prints as "400".
            LiteralControl lTableStart = new LiteralControl("<table border='1' style='width:" + _iControlWidth.Value.ToString() + "px;"
                + "height:" + _iControlHeight.Value.ToString() + "px;border-collapse:collapse;'>"
                + "<tr><td style='text-align:left;vertical-align:top;'>");
            Controls.Add(lTableStart);
        }

        private void vScrollTableSection()
        {
            Controls.Add(new LiteralControl("</td>"
                + "<td style='text-align:left;vertical-align:top;'>"));
        }

        private void doLeftoverTD()
        {
            Controls.Add(new LiteralControl("<td style='background-color:silver;'></td>"));
        }

        private void hScrollTableSection()
        {
            Controls.Add(new LiteralControl("</td></tr><tr><td style='text-align:left;vertical-align:top;'>"));
        }

        private void endTableWrapper()
        {
            Controls.Add(new LiteralControl("</td></tr></table>"));
        }

        private void closeOuterDivs()
        {
            Controls.Add(new LiteralControl("</div></div>"));
        }

        private void closeInnerDivs()
        {
            Controls.Add(new LiteralControl("</div></div>"));
        }

        /// <summary>
        /// Vertical clipping container for the data rows. Its height is the control height minus
        /// the scrollbar allowance and the header row, so the header stays above the area scrolled
        /// vertically; for Height 300 that is 300 - 23 - 14 = 263px.
        /// </summary>
        private void doInnerDivs()
        {
            string sName = ID;
            LiteralControl lInnerDivStart = new LiteralControl("<div id='" + sName + "vcontainer' "
                + "style='position:relative;overflow:hidden;padding:0 0 0 0;background-color:#"
                + DrawingColors.NeutralColor.Name.Substring(2, 6) + ";"
                + "height:" + (_iControlHeight.Value - _iScrollBarSize - _iHeaderRowSize).ToString() + "px;'>"
                + "<div id='" + sName + "vcontent' "
                + "style='position:relative;padding:0 0 0 0;width:" + _iDataWidth + "px;'>");
            Controls.Add(lInnerDivStart);
        }

        /// <summary>
        /// Horizontal clipping container that wraps both the header and the data, so they scroll
        /// sideways together. For Width 500 and Height 300 it is 477 x 277px. The inner hcontent
        /// div is _iDataWidth wide, so wider data overflows and is clipped.
        /// </summary>
        private void doOuterDivs()
        {
            string sName = ID;
            LiteralControl lOuterDivStart = new LiteralControl(
                "<div id='" + sName + "hcontainer' "
                + "style='position:relative;overflow:hidden;padding:0 0 0 0;background-color:#"
                + DrawingColors.NeutralColor.Name.Substring(2, 6) + ";"
                + "width:" + (_iControlWidth.Value - _iScrollBarSize).ToString() + "px;"
                + "height:" + (_iControlHeight.Value - _iScrollBarSize).ToString() + "px;' >"
                    + "<div id='" + sName + "hcontent' "
                        + "style='position:relative;padding:0 0 0 0;width:" + _iDataWidth + "px;'>");
            Controls.Add(lOuterDivStart);
        }

        /// <summary>
        /// A native 17px-wide scrolling div inside an overflow:hidden wrapper. Its onscroll handler
        /// passes scrollTop and the vcontent and vcontainer ids to the client function vscroll.
        /// </summary>
        private void doVScrollBar()
        {
            if (!_HideScrollBars)
            {
                string sName = ID;
                System.Text.StringBuilder builder = new StringBuilder();
                // The wrapper is the control height minus 23 and the scrolling div inside it the
                // control height minus 7; for Height 300 that is 277 and 293, so the wrapper clips
                // the lower 16px of the scrolling div.
                builder.Append("<div style='position:relative;overflow:hidden;left:0;top:0;"
                    + "width:17px;height:" + (_iControlHeight.Value - _iScrollBarSize) + "px;padding:0 0 0 0;z-index:4;'>");
                builder.Append("<div id='" + sName + "vscrollbar' "
                        + "style='position:relative;overflow:scroll;left:0;top:0;"
                        + "width:17px;height:" + (_iControlHeight.Value - 7) + "px;padding:0 0 0 0;z-index:4;' "
                        + "onscroll=\"javascript:vscroll(this.scrollTop, this, '" + sName + "vcontent', '" + sName + "vcontainer' );\"  >");
                // Starts at 0px height. It is one of the eight ids passed to addDataGrid.
                builder.Append("<div id='" + sName + "vscrollspace' "
                        + "style='position:relative;left:0;top:0;"
                        + "height:0px;width:5px;padding:0 0 0 0;z-index:4;'>");
                builder.Append("</div>");
                builder.Append("</div>");
                builder.Append("</div>");
                LiteralControl lVScroll = new LiteralControl(builder.ToString());
                Controls.Add(lVScroll);
            }
        }

        /// <summary>
        /// Mirrors doVScrollBar horizontally. For Width 500, the wrapper is 477px wide and the
        /// scrolling div 493px. On scroll it passes scrollLeft to hscroll.
        /// </summary>
        private void doHScrollBar()
        {
            if (!_HideScrollBars)
            {
                string sName = ID;
                System.Text.StringBuilder builder = new StringBuilder();
                builder.Append("<div style='position:relative;overflow:hidden;left:0;top:0;"
                    + "width:" + (_iControlWidth.Value - _iScrollBarSize) + "px;height:17px;padding:0 0 0 0;'>");
                builder.Append("<div id='" + sName + "hscrollbar' "
                        + "style='position:relative;overflow:scroll;left:0;top:0;"
                        + "width:" + (_iControlWidth.Value - 7) + "px;height:17px;padding:0 0 0 0;' "
                        + "onscroll=\"javascript:hscroll(this.scrollLeft, this, '" + sName + "hcontent', '" + sName + "hcontainer');\"  >");
                builder.Append("<div id='" + sName + "hscrollspace' "
                        + "style='position:relative;left:0;top:0;"
                        + "height:5px;width:0px;padding:0 0 0 0;'>");
                builder.Append("</div>");
                builder.Append("</div>");
                builder.Append("</div>");
                LiteralControl lVScroll = new LiteralControl(builder.ToString());
                Controls.Add(lVScroll);
            }
        }

        /// <summary>
        /// Emitted after every element it names, so the inline addDataGrid call runs when all eight
        /// ids already exist in the page. It is skipped together with the scrollbars when
        /// HideScrollbars is set.
        /// </summary>
        private void sizeVScrollBar()
        {
            if (!_HideScrollBars)
            {
                string sName = ID;
                LiteralControl lVScrollConnector = new LiteralControl(
                    "<script type='text/javascript' language='javascript'>"
                        + "addDataGrid( '" + sName + "hcontainer', '" + sName + "hcontent', '" + sName + "hscrollbar', '" + sName + "hscrollspace', "
                        + " '" + sName + "vcontainer', '" + sName + "vcontent', '" + sName + "vscrollbar', '" + sName + "vscrollspace' );</script>");
                Controls.Add(lVScrollConnector);
            }
        }

        override protected void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // figure out the widths of the data columns:
            for (int i = 0; i < _NumberOfColumns; i++)
            {
                _iDataWidth += ((int)_arColumnWidths[i]);
            }
            _iDataWidth += _HyperlinkWidth;

            // read control dimensions
            _iControlHeight = this.Height;
            _iControlWidth = this.Width;

            // verify that we know size in pixels
            if (_iControlWidth.Type != UnitType.Pixel)
            {
                throw new ApplicationException("Error:  Programmer error.  List control width must be fixed pixel width.");
            }

            // if the data fits inside our container, no need for a horizontal scrollbar
            try
            {
                // Data narrower than the control is widened to fill it; for example, data 300 in a
                // 500px control becomes 500. The double is parsed through its string form, so a
                // fractional width fails to parse and the catch sets 0.
                if (_iDataWidth < _iControlWidth.Value)
                    _iDataWidth = int.Parse(_iControlWidth.Value.ToString());
            }
            catch
            {
                _iDataWidth = 0;
            }

            // With preservation on and no selection set in code, the posted value becomes
            // _SelectedRow, which decides the highlight, and is also the hidden field's initial
            // value. Otherwise the field starts empty and is filled only by the script
            // DrawTableContent registers for a matching or default row.
            if (_PreserveSelection && !_SetSelectedRow)
            {
                _SelectedRow = (string)Page.Request.Form[ID + "_SelectedRow"];
                Page.ClientScript.RegisterHiddenField(ID + "_SelectedRow", _SelectedRow);
            }
            else
            {
                Page.ClientScript.RegisterHiddenField(ID + "_SelectedRow", "");
            }

            // Each helper appends its markup to Controls, so this call order is what fixes the
            // nesting and placement of the rendered HTML.
            beginTableWrapper();

            doOuterDivs();
            doHeader();
            doInnerDivs();
            doContent();
            closeInnerDivs();

            vScrollTableSection();
            doVScrollBar();

            hScrollTableSection();
            doHScrollBar();

            doLeftoverTD();

            endTableWrapper();
            sizeVScrollBar();
        }

        /// <summary>
        /// The content table is the control width minus the scrollbar allowance; for Width 500 that
        /// is 477px. Null data or data with no rows gets the single empty-message row.
        /// </summary>
        private void doContent()
        {
            Table table = new Table();
            table.CssClass = "listTableStyle";
            table.GridLines = GridLines.Both;
            table.CellPadding = 0;
            table.CellSpacing = 0;
            table.Width = Unit.Pixel(Convert.ToInt32(_iControlWidth.Value) - _iScrollBarSize);
            // guard against subclassing without columns
            if (_data == null || _data.Rows.Count <= 0)
            {
                DrawBlankRow(ref table);
                _iDataHeight = 0;
            }
            else
            {
                DrawTableContent(ref table);
                _iDataHeight = _data.Rows.Count * _iRowHeight;
            }

            Controls.Add(table);
        }

        /// <summary>
        /// The header table is _iDataWidth wide, the same width as the content divs, so header
        /// cells line up with data cells when scrolled sideways.
        /// </summary>
        private void doHeader()
        {
            Table table = new Table();
            table.CssClass = "listTableStyle";
            table.GridLines = GridLines.Vertical;
            table.CellPadding = 0;
            table.CellSpacing = 0;
            table.Width = Unit.Pixel(_iDataWidth);
            table.Rows.Add(DrawTableHeader());

            Controls.Add(table);
        }

        /// <summary>
        /// One cell spans every column, and the hyperlink column when _HyperlinkText is non-empty.
        /// The span counts hidden-field columns too, because it uses _NumberOfColumns; for example,
        /// 3 columns plus a hyperlink give a span of 4.
        /// </summary>
        private void DrawBlankRow(ref Table table)
        {
            TableRow row = new TableRow();
            row.CssClass = "smalltext";

            int iPlus = (!String.Empty.Equals(_HyperlinkText) && _HyperlinkText != null) ? 1 : 0;

            // generate a column to span all of them.  Include the hyperlink if it is there.
            TableCell cell = new TableCell();
            cell.ColumnSpan = _NumberOfColumns + iPlus;
            cell.Text = _EmptyMessage;
            row.Cells.Add(cell);

            table.Rows.Add(row);
        }

        /// <summary>
        /// The hyperlink header comes first, as in the data rows. Hidden-field columns get no
        /// header cell, matching DrawTableContent, which emits hidden inputs instead of cells for
        /// them.
        /// </summary>
        private TableRow DrawTableHeader()
        {
            TableRow row = new TableRow();
            row.CssClass = "listHeader";

            if (_HyperlinkText != null && _HyperlinkText != "")
            {
                TableCell cell = new TableCell();
                cell.HorizontalAlign = HorizontalAlign.Left;
                cell.Text = _HyperlinkHeader;
                cell.Width = Unit.Pixel(_HyperlinkWidth);
                row.Cells.Add(cell);
            }

            for (int i = 0; i < _NumberOfColumns; i++)
            {
                if (!ContainsFlag(_arColumnFlags[i], ListControlFlags.FLAG_HIDDEN_FIELD))
                {
                    TableCell cell = new TableCell();
                    cell.HorizontalAlign = HorizontalAlign.Left;
                    cell.Text = (string)_arColumnHeaders[i];
                    cell.Width = Unit.Pixel(((int)_arColumnWidths[i]));
                    row.Cells.Add(cell);
                }
            }

            return row;
        }

        /// <summary>
        /// Each row gets the element id ID + "_row_" + its RowIdent value, the same form
        /// SelectedRow stores, so a selection can be matched by string equality. iRow starts at 1,
        /// so the first row gets AltRowColor and even rows get StdRowColor. The colour name is kept
        /// in a "name" attribute and also applied as BackColor through Color.FromName.
        /// </summary>
        private void DrawTableContent(ref Table table)
        {
            int iRow = 1;

            // Choices:  No server side submission.  The hidden field's
            // value is aliased to selected row.
            // The server side submission.  Selected row is then initialized off 
            // the hidden field.

            // default to the last value passed back, if any:
            foreach (DataRow row in _data.Rows)
            {
                // if this is the row we observed with Page.Request above, let the client know
                string sSelectedRow = _SelectedRow;

                TableRow tr = new TableRow();
                tr.ID = ID + "_row_" + row[_RowIdent];

                bool bRender = true;

                if (iRow % 2 == 0)
                    tr.Attributes.Add("name", DrawingColors.StdRowColor.Name);
                else
                    tr.Attributes.Add("name", DrawingColors.AltRowColor.Name);

                // set the default for now
                tr.BackColor = Color.FromName(tr.Attributes["name"]);

                // A matching row is highlighted, and a script writes its id into the hidden field.
                // The script key ID + "SetHiddenField" is shared with the default-row branch, and
                // ClientScriptManager ignores later registrations under the same type and key.
                if (sSelectedRow != null && sSelectedRow.Equals(tr.ID))
                {
                    if (bRender)
                        tr.BackColor = DrawingColors.SelectedColor;
                    Page.ClientScript.RegisterClientScriptBlock(Page.GetType(),
                        ID + "SetHiddenField",
                        "<script type='text/javascript' language='javascript'>document.getElementById('" + ID + "_SelectedRow').value = '" + HttpUtility.JavaScriptStringEncode(tr.ID.ToString()) + "';</script>");
                }
                else if (_bDefaultSelectFirstRow)
                {
                    // alternately, they might wish to default to selecting the first row
                    // when nothing is selected yet.
                    if (sSelectedRow == null || sSelectedRow.Equals(""))
                    {
                        // Only the first data row is chosen by default, and only when nothing is
                        // selected.
                        if (iRow == 1)
                        {
                            if (bRender)
                                tr.BackColor = DrawingColors.SelectedColor;
                            Page.ClientScript.RegisterClientScriptBlock(Page.GetType(),
                                    ID + "SetHiddenField", "<script type='text/javascript' language='javascript'>document.getElementById('" + ID + "_SelectedRow').value = '" + HttpUtility.JavaScriptStringEncode(tr.ID.ToString()) + "';</script>");
                        }
                    }
                }

                // The row id holds a data value, so it is JavaScript-string-encoded before going
                // into the onclick handler.
                if (_SubmitOnClick)
                {
                    tr.Attributes.Add("onclick", "SelectRowAndSubmit('" + HttpUtility.JavaScriptStringEncode(tr.ID.ToString()) + "', '" + ID + "');");
                }
                else
                {
                    tr.Attributes.Add("onclick", "SelectRow('" + HttpUtility.JavaScriptStringEncode(tr.ID.ToString()) + "', '" + ID + "');");
                }
                tr.CssClass = "smalltext";

                TableCell td;

                // This cell is built for every row but added only when _HyperlinkText is
                // non-empty. Every row links to the same _URL.
                td = new TableCell();
                td.VerticalAlign = VerticalAlign.Middle;
                td.Width = Unit.Pixel(_HyperlinkWidth);

                if (!object.Equals(_HyperlinkText, null) && !String.Empty.Equals(_HyperlinkText))
                {
                    HyperLink hyperlink = new HyperLink();
                    hyperlink.CssClass = "hyperlink";
                    hyperlink.NavigateUrl = _URL;
                    hyperlink.Text = _HyperlinkText;
                    hyperlink.Height = td.Height;
                    td.HorizontalAlign = HorizontalAlign.Left;
                    td.Controls.Add(hyperlink);
                    tr.Cells.Add(td);
                }

                // When any source names exist, values are looked up by name. Otherwise, column c
                // is read from DataTable position c, so AddColumnInfo calls must follow the data's
                // column order.
                bool bUsingAliasing = (_arColumnSources.Count > 0);
                string srcName = "";
                object col = null;

                for (int c = 0; c < _NumberOfColumns; c++)
                {
                    // A hidden-field column renders no cell. Its value is registered as a hidden
                    // form field named rowid_sourcename, and DBNull becomes an empty string
                    // through ToString.
                    if (ContainsFlag(_arColumnFlags[c],ListControlFlags.FLAG_HIDDEN_FIELD))
                    {
                        if (bUsingAliasing)
                        {
                            col = row[(string)_arColumnSources[c]];
                            srcName = (string)_arColumnSources[c];
                        }
                        else
                        {
                            col = row[c];
                            srcName = _data.Columns[c].ColumnName;
                        }

                        Page.ClientScript.RegisterHiddenField(tr.ID + "_" + srcName, col.ToString());
                    }
                    else
                    {
                        td = new TableCell();
                        td.HorizontalAlign = HorizontalAlign.Left;
                        if (bUsingAliasing)
                        {

                            col = row[(string)_arColumnSources[c]];
                            srcName = (string)_arColumnSources[c];
                        }
                        else
                        {
                            col = row[c];
                            srcName = _data.Columns[c].ColumnName;
                        }

                        // for bug fix on hidden key, align ids with client data for checkboxfield
                        td.ID = tr.ID + "_" + srcName;

                        if (object.Equals(col, DBNull.Value))
                        {
                            td.Text = "";
                        }
                        else
                        {
                            TypeCode oType;
                            oType = Type.GetTypeCode(col.GetType());

                            // Formatting is chosen by the value's runtime type. DateTime goes
                            // through GetDateString, Decimal and Double through Format.Double only
                            // when flagged, Boolean through Format.Bool, and every other type,
                            // including Single and integers, is HTML-encoded because
                            // TableCell.Text is written into the markup as-is.
                            switch (oType)
                            {
                                case TypeCode.DateTime:
                                    td.Text = GetDateString(ref col, _arColumnFlags[c]);
                                    break;


                                case TypeCode.Decimal:
                                    if (ContainsFlag(_arColumnFlags[c],ListControlFlags.FLAG_DECIMAL_FORMAT))
                                    {
                                        // Decimal values are converted to double before
                                        // formatting, with the column's digit count, which is -1
                                        // when none was given.
                                        td.Text = Globals.Environment.Format.Double(Convert.ToDouble(col), _arColumnDigits[c]);
                                    }
                                    else
                                    {
                                        td.Text = col.ToString();
                                    }
                                    break;
                                case TypeCode.Double:
                                    if (ContainsFlag(_arColumnFlags[c], ListControlFlags.FLAG_DECIMAL_FORMAT))
                                    {
                                        td.Text = Globals.Environment.Format.Double(Convert.ToDouble(col), _arColumnDigits[c]);
                                    }
                                    else
                                    {
                                        td.Text = col.ToString();
                                    }
                                    break;

                                case TypeCode.Boolean:
                                    td.Text = Globals.Environment.Format.Bool(Convert.ToBoolean(col));
                                    break;

                                default:
                                    td.Text = HttpUtility.HtmlEncode(col.ToString());
                                    break;
                            }
                        }
                        td.Width = Unit.Pixel(((int)_arColumnWidths[c]));
                        tr.Cells.Add(td);
                    }
                } // end Column Iteration

                table.Rows.Add(tr);

                // increment our counter
                iRow++;
            } // end Row Iteration
            // end DrawTableContent
        }

        /// <summary>
        /// Any date at or before Globals.Environment.MinDateTime renders as a single space.
        /// FLAG_TIME_ONLY is tested before FLAG_DATE_ONLY, so a column with both flags shows only
        /// the time. Time zone adjustment is on unless FLAG_NO_TZ_ADJUST is set, which switches to
        /// the overloads taking an extra 0. col must hold a boxed DateTime, or the casts throw.
        /// </summary>
        public static string GetDateString(ref object col, ListControlFlags iFlags)
        {
            // we'll assume that null dates are "0001-01-01 12:00:00 AM"
            if ((DateTime)col <= Globals.Environment.MinDateTime)
            {
                return " ";
            }
            else
            {
                bool bAdjustToTZ = !ContainsFlag(iFlags, ListControlFlags.FLAG_NO_TZ_ADJUST);

                if (ContainsFlag(iFlags,ListControlFlags.FLAG_TIME_ONLY))
                {
                    if (bAdjustToTZ)
                        return Globals.Environment.Format.Time((DateTime)col);
                    else
                        return Globals.Environment.Format.Time((DateTime)col, 0);
                }
                else if (ContainsFlag(iFlags,ListControlFlags.FLAG_DATE_ONLY))
                {
                    if (bAdjustToTZ)
                        return Globals.Environment.Format.Date((DateTime)col);
                    else
                        return Globals.Environment.Format.Date((DateTime)col, 0);
                }
                else
                {
                    if (bAdjustToTZ)
                        return Globals.Environment.Format.DateTime((DateTime)col);
                    else
                        return Globals.Environment.Format.DateTime((DateTime)col, 0);
                }
            }
        }
    } // end class
}
