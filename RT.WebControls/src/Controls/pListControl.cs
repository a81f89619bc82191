/*
 * Renders rows of a DataTable as an HTML table, with configurable columns, an optional leading
 * hyperlink column, paging and per-row CSS classes. Columns are registered through ConfigureXML or
 * AddColumnInfo into parallel lists that share one index per column. The Data setter turns a
 * table, a data set or another object into a single DataTable. OnPreRender then builds the header
 * and body rows from those lists, or hands off to RenderBB for a transposed one-value-per-row
 * layout. Reset clears the configuration so an instance can be reused, and paging state is shared
 * by LimitResults, areMorePages and both render paths.
 */
#nullable disable
using System;
using System.Linq;
using System.Data;
using System.Text;
using System.Drawing;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.XPath;
using System.Collections.Generic;
using RT.Localization;
using System.Reflection;

namespace WebControls.Controls
{
  /// <summary>
  /// Summary description for pListControl.
  /// </summary>
  [Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
  public class pListControl : Table
  {
    /// <summary>
    /// Shown in a single cell when no data is set or the table has no rows.
    /// </summary>
    public string EmptyMessage;
    /// <summary>
    /// Name of the data column whose value is URL-encoded and substituted for URLKey in URL. It is
    /// also part of every TextBox ID, so it must name a column present in every rendered row.
    /// </summary>
    public string RowIdent; // used for href's to next page
    /// <summary>
    /// Placeholder replaced with string.Replace, not string.Format, so every occurrence in URL is
    /// substituted.
    /// </summary>
    public string URLKey = "{0}";
    public string HyperlinkText; // used in formatting of links based on current state of flag
    /// <summary>
    /// Used instead of HyperlinkText for rows where the HyperlinkConditionalRowIdent column,
    /// uppercased, equals HyperlinkConditionalCheckString uppercased. Only the standard layout
    /// reads it.
    /// </summary>
    public string HyperlinkConditionalText; // used to change HyperlinkText based on it's own state.
    public string HyperlinkConditionalRowIdent;  // this is the conditional for the above rule
    public string HyperlinkConditionalCheckString; // what we're checking against if hyperlinktextsubstitution isn't just flagval

    /// <summary>
    /// When this names a column, the leading link is left out for matching rows, but an empty cell
    /// is still added so the columns stay aligned.
    /// </summary>
    public string HyperlinkSuppressionConditionalRowIdent;  // this is the conditional for the above rule
    public string HyperlinkSuppressionConditionalCheckString;

    /// <summary>
    /// Chooses whether suppression applies when the values are equal or when they differ. Both
    /// comparisons ignore case.
    /// </summary>
    public enum ConditionalCheckType { Equal, NotEqual };
    public ConditionalCheckType HyperlinkSuppressionConditionalCheckType = ConditionalCheckType.Equal;

    /// <summary>
    /// A non-empty value turns on the leading hyperlink column. Both render paths read its Length,
    /// so it must be non-null before rendering; Reset sets it to empty.
    /// </summary>
    public string HyperlinkHeader;
    public int HyperlinkWidth = 0;
    public string URL;
    /// <summary>
    /// Appended to the built URL when the URLConditionalRowIdent column equals
    /// URLConditionalCheckString. The leading link compares ignoring case, column links and buttons
    /// compare exactly, and the transposed layout puts "&amp;" before the addition for column links
    /// and buttons.
    /// </summary>
    public string URLConditionalAddition = "";
    public string URLConditionalCheckString = "";
    public string URLConditionalRowIdent = "";
    /// <summary>
    /// The table being rendered. It stays null until Data is assigned, and every render path and
    /// areMorePages test it first.
    /// </summary>
    DataTable _data = null;

    /// <summary>
    /// These five lists are parallel: index i in each describes the same column. AddColumnInfo
    /// appends to all five together, and _NumberOfColumns counts them.
    /// </summary>
    private List<int> _arColumnWidths = new List<int>();
    private List<string> _arColumnHeaders = new List<string>();
    private List<string> _arColumnSources = new List<string>();
    private List<ListControlFlags> _arColumnFlags = new List<ListControlFlags>();
    private List<int> _arColumnDigits = new List<int>();
    /// <summary>
    /// Sort clauses such as "[Name] DESC", built by ConfigureXML in rank order. Nothing in this
    /// class applies them; callers read them through SortColumns.
    /// </summary>
    private List<string> _arSortColumns = new List<string>();
    /// <summary>
    /// AddColumnInfo ignores any source listed here. Only columns added after the exclusion are
    /// affected.
    /// </summary>
    private List<string> _arExcludedColumns = new List<string>();
    /// <summary>
    /// Per-source generators that produce a cell's text and CSS class from the row. In the standard
    /// layout they take the place of the data lookup; RenderBB does not use them.
    /// </summary>
    private Dictionary<string, Func<DataRow, ColumnInfo>> _arDynamicColumns = new Dictionary<string, Func<DataRow, ColumnInfo>>();

    /// <summary>
    /// Adds two colour cells before column index 1. Every row must then have Priority and BillCode
    /// columns, and FormatOverrides must be set.
    /// </summary>
    public bool ShowColorColumns = false;

    /// <summary>
    /// Each provider returns a CSS class that is appended to a rendered row's class, in
    /// registration order.
    /// </summary>
    private List<Func<DataRow, string>> _arRowStyleProviders = new List<Func<DataRow, string>>();

    /// <summary>
    /// Holds one column's sort rank and direction while ConfigureXML orders the configured sort
    /// columns.
    /// </summary>
    private struct SortColumn
    {
      public string ColumnSource;
      public int SortOrder;
      public bool SortAscending;
    }

    /// <summary>
    /// Write-only. Keys are "p" plus a Priority value or "bc" plus a BillCode value, and each maps
    /// to a hex colour string for the colour cells.
    /// </summary>
    public Dictionary<string, string> FormatOverrides
    {
      set
      {
        _dictFormatOverrides = value;
      }
    }

    /// <summary>
    /// Reads up to three two-digit hex pairs as red, green and blue, and any pair that is missing
    /// becomes 0. For example "FF8000" gives 255,128,0, "FF" gives 255,0,0 and "" gives black. A
    /// length of 1, 3 or 5 makes Substring throw, and a leading "#" fails the hex parse.
    /// </summary>
    private Color ConvertToColor(string sColor, bool bIsPriority)
    {
      int r = sColor.Length > 0 ? int.Parse(sColor.Substring(0, 2), System.Globalization.NumberStyles.HexNumber) : 0;
      int g = sColor.Length > 2 ? int.Parse(sColor.Substring(2, 2), System.Globalization.NumberStyles.HexNumber) : 0;
      int b = sColor.Length > 4 ? int.Parse(sColor.Substring(4, 2), System.Globalization.NumberStyles.HexNumber) : 0;

      return Color.FromArgb(r, g, b);
    }

    /// <summary>
    /// Page sizes chosen by LimitResults: 10 on mobile devices, 20 otherwise.
    /// </summary>
    private const int PDAResultsPerPage = 10;
    private const int RegularResultsPerPage = 20;

    /// <summary>
    /// Zero means no paging and every row is rendered. ResultPage is zero-based and only matters
    /// when ResultsPerPage is non-zero.
    /// </summary>
    public int ResultsPerPage = 0;
    public int ResultPage = 0;
    /// <summary>
    /// Stays null until FormatOverrides is assigned. It is read only when ShowColorColumns is true,
    /// and then on every rendered row.
    /// </summary>
    Dictionary<string, string> _dictFormatOverrides = null;

    /// <summary>
    /// Sets only the page size and leaves ResultPage alone, so the caller picks the page
    /// separately.
    /// </summary>
    public void LimitResults()
    {
      if (Globals.Environment.PDA.IsMobileDevice)
        ResultsPerPage = PDAResultsPerPage;
      else
        ResultsPerPage = RegularResultsPerPage;
    }

    /// <summary>
    /// Always equals the length of each parallel column list, and both render loops use it as their
    /// bound.
    /// </summary>
    int _NumberOfColumns = 0;

    /// <summary>
    /// Load the Columns and their "source" from the XML file into an array.
    /// </summary>
    /// <param name="sSourcePage"></param>
    /// <param name="sSourceList"></param>
    /// <param name="sConfigDocPath"></param>
    public bool ConfigureXML(string sSourcePage, string sSourceList, string sConfigDocPath)
    {
      // Any exception, a missing file or a query with no matching columns returns false. Columns
      // added before an exception stay registered, because the catch does not undo them.
      try
      {
        if (File.Exists(sConfigDocPath))
        {
          XPathDocument xpd = new XPathDocument(sConfigDocPath);
          // Selects every column element of the named list under the named page. The names are
          // placed inside single-quoted attribute tests.
          XPathNodeIterator xpni = xpd.CreateNavigator().Select("/root/page[@name='" + sSourcePage + "']/list[@name='" + sSourceList + "']/column");
          // With zero matches nothing is added, and control falls through to return false.
          if (xpni.Count > 0)
          {
            List<SortColumn> arSortColumns = new List<SortColumn>();
            while (xpni.MoveNext())
            {
              string sColSource = xpni.Current.GetAttribute("source", "");
              string sHeader = xpni.Current.GetAttribute("languagekey", "");
              string sWidth = xpni.Current.GetAttribute("width", "");
              string sVisible = xpni.Current.GetAttribute("visible", "");
              string sFlags = xpni.Current.GetAttribute("flags", "");
              string sSortOrder = xpni.Current.GetAttribute("sortorder", "");
              string sSortDirection = xpni.Current.GetAttribute("sortdirection", "");

              bool bVisible = false;
              int iWidth = 0;
              int iSortOrder = 0;
              // Any direction other than "desc", compared ignoring case, means ascending; that
              // includes an empty or missing attribute.
              bool bSortAscending = sSortDirection.ToLower() != "desc";

              // A failed parse leaves false or 0, so a column missing visible or width is never
              // displayed.
              bool.TryParse(sVisible, out bVisible);
              int.TryParse(sWidth, out iWidth);
              int.TryParse(sSortOrder, out iSortOrder);
              ListControlFlags Flag = ListControlFlags.FLAG_NONE;
              // Flags are separated by "|", so "HiddenField|DateOnly" sets both bits. Unknown
              // names are ignored, and the names are matched case-sensitively.
              foreach (String sFlag in sFlags.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries))
              {
                switch (sFlag)
                {
                  case "HiddenField":
                    Flag |= ListControlFlags.FLAG_HIDDEN_FIELD;
                    break;
                  case "TimeOnly":
                    Flag |= ListControlFlags.FLAG_TIME_ONLY;
                    break;
                  case "DateOnly":
                    Flag |= ListControlFlags.FLAG_DATE_ONLY;
                    break;
                  case "DecimalFormat":
                    Flag |= ListControlFlags.FLAG_DECIMAL_FORMAT;
                    break;
                  case "TextControl":
                    Flag |= ListControlFlags.FLAG_TEXT_CONTROL;
                    break;
                  case "LinkButtonField":
                    Flag |= ListControlFlags.FLAG_LINKBUTTON_FIELD;
                    break;
                  case "HyperlinkField":
                    Flag |= ListControlFlags.FLAG_HYPERLINK_FIELD;
                    break;
                  case "NoTZAdjust":
                    Flag |= ListControlFlags.FLAG_NO_TZ_ADJUST;
                    break;
                  case "SourceIsHref":
                    Flag |= ListControlFlags.FLAG_SOURCEISHREF;
                    break;
                }
              }

              // A column is displayed only when it is visible and its width is positive. The sort
              // rank below still applies to columns that are not displayed.
              if (bVisible && iWidth > 0)
              {
                AddColumnInfo(sColSource, sHeader, iWidth, Flag);
              }

              // The insertion point is the first entry with a strictly greater rank, so equal
              // ranks keep document order. Ranks 2, 1, 2 end up as [1, first 2, second 2].
              if (iSortOrder > 0)
              {
                SortColumn sc = new SortColumn();
                sc.ColumnSource = sColSource;
                sc.SortOrder = iSortOrder;
                sc.SortAscending = bSortAscending;

                int iInsertPoint = 0;
                for (iInsertPoint = 0; iInsertPoint < arSortColumns.Count; iInsertPoint++)
                {
                  if (arSortColumns[iInsertPoint].SortOrder > sc.SortOrder)
                    break;
                }

                if (iInsertPoint == arSortColumns.Count)
                  arSortColumns.Add(sc);
                else
                  arSortColumns.Insert(iInsertPoint, sc);
              }
            }

            // Appends to the existing sort list without clearing it, so repeated calls without
            // Reset build up clauses.
            for (int iSortCol = 0; iSortCol < arSortColumns.Count; iSortCol++)
            {
              _arSortColumns.Add("[" + arSortColumns[iSortCol].ColumnSource + "] " + (arSortColumns[iSortCol].SortAscending ? "ASC" : "DESC"));
            }
            return true;
          }
        }
      }
      catch (Exception)
      {
      }
      return false;
    }

    /// <summary>
    /// Adds a plain column: no flags and digits -1.
    /// </summary>
    public void AddColumnInfo(string sColumnSource, string sHeader, int iWidth)
    {
      AddColumnInfo(sColumnSource, sHeader, iWidth, ListControlFlags.FLAG_NONE, -1);
    }

    /// <summary>
    /// The first registration of a source wins, and duplicates and excluded sources are dropped
    /// silently. The header is looked up as a resource key, so sHeader is a key rather than display
    /// text.
    /// </summary>
    public void AddColumnInfo(string sColumnSource, string sHeader, int iWidth, ListControlFlags Flag, int iDigits)
    {
      if (!_arColumnSources.Contains(sColumnSource) && !_arExcludedColumns.Contains(sColumnSource))
      {
        _arColumnHeaders.Add(Strings.ResourceManager.GetString(sHeader));
        // An empty source still adds an entry to every list, so _arColumnSources stays in step
        // with the other lists.
        _arColumnSources.Add(sColumnSource);
        _arColumnWidths.Add(iWidth);
        _arColumnFlags.Add(Flag);
        _arColumnDigits.Add(iDigits);
        _NumberOfColumns++;
      }
    }

    public void AddColumnInfo(string sColumnSource, string sHeader, int iWidth, ListControlFlags Flag)
    {
      AddColumnInfo(sColumnSource, sHeader, iWidth, Flag, -1);
    }

    /// <summary>
    /// Must be called before the matching AddColumnInfo or ConfigureXML call. It does not remove a
    /// column that is already registered.
    /// </summary>
    public void AddExcludedColumn(string sColumnSource)
    {
      _arExcludedColumns.Add(sColumnSource);
    }

    public void AddDynamicColumn(string sSourceName, Func<DataRow, ColumnInfo> columnGenerator)
    {
      // Re-registering a name replaces its generator instead of throwing on the duplicate key.
      if (_arDynamicColumns.ContainsKey(sSourceName))
        _arDynamicColumns.Remove(sSourceName);

      _arDynamicColumns.Add(sSourceName, columnGenerator);
    }

    /// <summary>
    /// Providers run once per rendered row in the standard layout only.
    /// </summary>
    public void AddRowStyleProvider(Func<DataRow, string> styleProvider)
    {
      _arRowStyleProviders.Add(styleProvider);
    }

    /// <summary>
    /// Result of a dynamic column generator. A null result is replaced by a default instance with
    /// empty text and the pText class. Its Text goes into the cell without the HTML encoding
    /// applied to data values.
    /// </summary>
    public class ColumnInfo
    {
      public ColumnInfo()
      {
        Text = "";
        CssClass = "pText";
      }

      public string Text { get; set; }
      public string CssClass { get; set; }
    }

    /// <summary>
    /// Reset everything back to defaults.
    /// </summary>
    public void Reset()
    {
      // Clears data, link settings, column lists and paging. It does not remove rows already added
      // to the table and does not clear the FormatOverrides dictionary.
      _data = null;
      URL = "";
      URLKey = "{0}";
      EmptyMessage = "";
      RowIdent = "";
      HyperlinkHeader = "";
      HyperlinkText = "";
      HyperlinkWidth = 0;

      HyperlinkConditionalText = "";
      HyperlinkConditionalRowIdent = "";
      HyperlinkConditionalCheckString = "";

      HyperlinkSuppressionConditionalRowIdent = "";
      HyperlinkSuppressionConditionalCheckString = "";
      HyperlinkSuppressionConditionalCheckType = ConditionalCheckType.Equal;

      URLConditionalAddition = "";
      URLConditionalCheckString = "";
      URLConditionalRowIdent = "";

      ShowColorColumns = false;

      _arColumnWidths.Clear();
      _arColumnHeaders.Clear();
      _arColumnSources.Clear();
      _arColumnFlags.Clear();
      _arColumnDigits.Clear();
      _arSortColumns.Clear();
      _arExcludedColumns.Clear();
      _arDynamicColumns.Clear();
      _arRowStyleProviders.Clear();
      
      _NumberOfColumns = 0;
      ResultsPerPage = 0;
      ResultPage = 0;

      // Restores the base table class, since rendering does not set CssClass itself.
      CssClass = "pListControl";
    }

    /// <summary>
    /// Are there any pages after this one?
    /// </summary>
    public bool areMorePages
    {
      // Compares the last row index on the current page with the last row index overall. With 20
      // per page, page 0 and 25 rows, 19 < 24 gives true; with 20 rows, 19 < 19 gives false.
      get
      {
        if (_data == null)
          throw new ApplicationException("You must set the list data before calling the pListControl.areMorePages method.");
        else
        {
          if (ResultsPerPage == 0) // if there is no defined page limit, there is no message
            return false;
          else
          {
            if ((ResultsPerPage * ResultPage) + ResultsPerPage - 1 < _data.Rows.Count - 1)
              return true;
            else
              return false;
          }
        }
      }
    }

    /// <summary>
    /// Sets the Data to be displayed by the List Control.  Can either be a DataTable or a DataSet.  If 
    /// a DataTable is passed in, we just store the reference to that table and display it.  If a
    /// DataSet is passed in, we consolidate the DataSet into a DataTable and store that.
    /// </summary>
    public object Data
    {
      // Always returns the stored DataTable, whatever type was assigned.
      get
      {
        return _data;
      }
      set
      {
        // A DataTable is stored by reference, so later changes to it show in the output. A DataSet
        // is merged into one table by TimeList, and any other value, null included, goes to the
        // ListControl helper.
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
          object o = value;
          _data = ListControl.getMeADataTableFromThisArrayOfStuff(ref o);
        }
      }
    }

    /// <summary>
    /// Returns the live list, not a copy, so changes callers make to it are kept.
    /// </summary>
    public List<string> SortColumns 
    {
      get
      {
        return _arSortColumns;
      }
    }

    /// <summary>
    /// Override the OnPrerender event
    /// </summary>
    protected override void OnPreRender(EventArgs e)
    {
      // Body cells are HTML-encoded through HttpContext.Current.Server, so without a request
      // context nothing is built.
      if (HttpContext.Current == null)
        return;

      // RenderBB calls base.OnPreRender itself, so the early return keeps the base from running
      // twice. The control with ID "lstMeters" always gets the standard layout.
      if (Globals.Environment.PDA.IsBlackberry && this.ID != "lstMeters")
      {
        RenderBB(e);
        return;
      }

      bool bPopulated = false;

      // With no data there is no header row either, only the empty-message row below.
      if (_data != null)
      {
        //  build the header rows.
        TableHeaderRow thr = new TableHeaderRow();
        thr.CssClass = "HeaderRow";
        if (this.HyperlinkHeader.Length > 0)
        {
          TableHeaderCell thc = new TableHeaderCell();
          thc.Text = this.HyperlinkHeader;
          thc.Width = this.HyperlinkWidth;
          thc.CssClass = "pLabel";
          thc.Attributes.Add("align", "left");
          thr.Cells.Add(thc);
        }

        // The colour headers go in just before column index 1, the same place the body loop puts
        // the colour cells, so headers and values line up. With fewer than two columns no colour
        // cells are added anywhere.
        for (int i = 0; i < _NumberOfColumns; i++)
        {
          if (i == 1 && ShowColorColumns) // the 0 column is an always-hidden business unit id column
          {
            TableHeaderCell thcPriority = new TableHeaderCell();
            thcPriority.Text = Strings.PR;
            thcPriority.Width = 30;
            thcPriority.CssClass = "pLabel";
            thcPriority.Attributes.Add("align", "left");
            thr.Cells.Add(thcPriority);

            TableHeaderCell thcBillcode = new TableHeaderCell();
            thcBillcode.Text = Strings.BC;
            thcBillcode.Width = 30;
            thcBillcode.CssClass = "pLabel";
            thcBillcode.Attributes.Add("align", "left");
            thr.Cells.Add(thcBillcode);
          }

          TableHeaderCell thc2 = new TableHeaderCell();
          thc2.Text = _arColumnHeaders[i];
          thc2.Width = _arColumnWidths[i];
          thc2.CssClass = "pLabel";
          thc2.Attributes.Add("align", "left");
          // Hidden columns still add an invisible header cell, which keeps cell positions matched
          // with the body and counts toward the empty message's ColumnSpan.
          thc2.Visible = !ListControl.ContainsFlag(_arColumnFlags[i], ListControlFlags.FLAG_HIDDEN_FIELD);
          thr.Cells.Add(thc2);
        }

        this.Rows.Add(thr);

        if (_data.Rows.Count > 0)
        {
          // insert actual data
          bPopulated = true;
          int iStart = 0;

          Color c;

          int iMinRow = 0;
          int iMaxRow = 0;

          // Rows run from ResultsPerPage × ResultPage to that plus ResultsPerPage − 1. With 20 per
          // page and page 2 that is rows 40 to 59, cut short at the last row.
          if (this.ResultsPerPage != 0)
          {
            iMinRow = this.ResultsPerPage * this.ResultPage;
            iMaxRow = iMinRow + this.ResultsPerPage - 1;
          }
          else
          {
            iMinRow = 0;
            // Without paging, the upper bound is Rows.Count, and the loop's Rows.Count test stops
            // it first.
            iMaxRow = _data.Rows.Count;
          }

          for (iStart = iMinRow; iStart < _data.Rows.Count && iStart <= iMaxRow; iStart++)
          {

            DataRow currRow = _data.Rows[iStart];
            // Parity is taken from the absolute row index, so with even page sizes every page
            // starts with AltRowColor.
            if (iStart % 2 != 0)
              c = DrawingColors.Alt2RowColor;
            else
              c = DrawingColors.AltRowColor;

            TableRow tr = new TableRow();
            // The row class follows from the chosen colour, so parity sets both the class and the
            // cell background.
            string sCssClass = (c == DrawingColors.AltRowColor ? "AltRow" : "Alt2Row");
            //=========================================
            //  If we have a hyperlink, insert it first and set its width.
            //=========================================
            if (this.HyperlinkHeader.Length > 0)
            {
              bool bSuppressHyperlink = false;

              // Both sides are uppercased before comparing. With NotEqual and check string
              // "closed", a row value of "Open" suppresses the link and "CLOSED" does not.
              if (!string.IsNullOrEmpty(this.HyperlinkSuppressionConditionalRowIdent))
                bSuppressHyperlink = (this.HyperlinkSuppressionConditionalCheckType == ConditionalCheckType.Equal &&
                                      currRow[this.HyperlinkSuppressionConditionalRowIdent].ToString().ToUpper() == this.HyperlinkSuppressionConditionalCheckString.ToUpper()) ||
                                     (this.HyperlinkSuppressionConditionalCheckType == ConditionalCheckType.NotEqual &&
                                      currRow[this.HyperlinkSuppressionConditionalRowIdent].ToString().ToUpper() != this.HyperlinkSuppressionConditionalCheckString.ToUpper());

              TableCell tc1 = new TableCell();
              if (!bSuppressHyperlink)
              {
                HyperLink hl = new HyperLink();
                hl.CssClass = "pLink";

                // The row value is URL-encoded before substitution. With URL "Edit.aspx?id={0}"
                // and value "A B", the result is "Edit.aspx?id=A+B".
                string sUrl = URL.Replace(this.URLKey, HttpUtility.UrlEncode(currRow[this.RowIdent].ToString()));
                if (URLConditionalRowIdent != "" && currRow[URLConditionalRowIdent].ToString().ToUpper() == URLConditionalCheckString.ToUpper())
                  sUrl += URLConditionalAddition;

                hl.NavigateUrl = sUrl;

                if (!string.IsNullOrEmpty(HyperlinkConditionalRowIdent) && currRow[HyperlinkConditionalRowIdent].ToString().ToUpper() == HyperlinkConditionalCheckString.ToUpper())
                  hl.Text = HyperlinkConditionalText;
                else
                  hl.Text = HyperlinkText;

                tc1.Controls.Add(hl);
              }
              // Width and background are set even when the link is suppressed, so the empty cell
              // still fills its column.
              tc1.Width = HyperlinkWidth;
              tc1.BackColor = c;
              tr.Cells.Add(tc1);
            }

            // add the columns and their respective widths
            for (int i = 0; i < _NumberOfColumns; i++)
            {
              if (i == 1 && ShowColorColumns) // the 0th column is a hidden business unit id column, insert the color columns after that.
              {
                // The key is built from the row's value. A Priority of 3 looks up "p3", and a
                // missing key gives a blank cell with no colour.
                if (_dictFormatOverrides.ContainsKey("p" + currRow["Priority"]))
                  tr.Cells.Add(new TableCell { BackColor = ConvertToColor(_dictFormatOverrides["p" + currRow["Priority"]], true) });
                else
                  tr.Cells.Add(new TableCell());

                if (_dictFormatOverrides.ContainsKey("bc" + currRow["BillCode"]))
                  tr.Cells.Add(new TableCell { BackColor = ConvertToColor(_dictFormatOverrides["bc" + currRow["BillCode"]], false) });
                else
                  tr.Cells.Add(new TableCell());
              }
              TableCell tc = new TableCell();

              string textContent;
              string cellCssClass = "pText";

              // With SourceIsHref the configured source string itself is the content. No column is
              // looked up, and the text is not HTML-encoded.
              if (ListControl.ContainsFlag(_arColumnFlags[i], ListControlFlags.FLAG_SOURCEISHREF))
              {
                textContent = _arColumnSources[i];
              }
              else if (this._arDynamicColumns.ContainsKey(_arColumnSources[i]))
              {
                var dynamicColumn = _arDynamicColumns[_arColumnSources[i]].Invoke(currRow) ?? new ColumnInfo();
                textContent = dynamicColumn.Text;
                cellCssClass = dynamicColumn.CssClass;
              }
              else
              {
                // Indexing by name throws if the data has no column with this source name.
                object o = currRow[_arColumnSources[i]];

                // Database nulls become empty text before the type switch, which needs a non-null
                // value for GetType.
                if (object.Equals(o, System.DBNull.Value))
                    textContent = "";
                else switch (Type.GetTypeCode(o.GetType()))
                {
                    case System.TypeCode.DateTime: // Handle DateTime
                        textContent = ListControl.GetDateString(ref o, _arColumnFlags[i]);
                        break;
                    case System.TypeCode.Decimal: // Handle Decimal & Double
                    case System.TypeCode.Double:
                        // Digits come from the column's registration; ConfigureXML always
                        // registers -1.
                        if (ListControl.ContainsFlag(_arColumnFlags[i], ListControlFlags.FLAG_DECIMAL_FORMAT))
                            textContent = Globals.Environment.Format.Double(Convert.ToDouble(o), _arColumnDigits[i]);
                        else
                            textContent = o.ToString();
                        // Numbers are right-aligned whichever branch formatted them. The alignment
                        // flags below can change that.
                        tc.Style.Add("text-align", "right");
                        break;
                    case System.TypeCode.Boolean: // Handle Bool
                        textContent = GetBoolString(ref o);
                        break;
                    default:
                        textContent = o.ToString(); // every other field type
                        break;
                }

                // Only values looked up from the data are encoded here; SourceIsHref and dynamic
                // text pass through unchanged.
                textContent = HttpContext.Current.Server.HtmlEncode(textContent);
              }

              if (ListControl.ContainsFlag(_arColumnFlags[i], ListControlFlags.FLAG_TEXT_CONTROL))
              {
                TextBox tb = new TextBox();
                // The ID combines the control ID, the source and the row's RowIdent value, so
                // RowIdent values must be unique for the IDs to be unique.
                tb.ID = this.ID + _arColumnSources[i] + "_" + currRow[this.RowIdent].ToString();
                tb.Text = textContent;

                tc.Controls.Add(tb);
              }
              else if (ListControl.ContainsFlag(_arColumnFlags[i], ListControlFlags.FLAG_LINKBUTTON_FIELD))
              {
                // We've got to do the link encoding/processing here, as well as we don't want
                // the Response.Redirect base stuff (server.httpencode) that would occur otherwise
                Button b = new Button();
                // The URL travels as the button's CommandArgument, so the page's command handler
                // does the navigation.
                string sUrl = URL.Replace(this.URLKey, HttpUtility.UrlEncode(currRow[this.RowIdent].ToString()));
                // Unlike the leading link, this comparison is case-sensitive.
                if (URLConditionalRowIdent != "" && currRow[URLConditionalRowIdent].ToString() == URLConditionalCheckString)
                  sUrl += URLConditionalAddition;

                b.CssClass = "pButtonLink";
                b.CommandArgument = sUrl;
                // The encoded text is decoded back, because the button writes its text as an
                // encoded attribute value and would otherwise encode it twice.
                b.Text = HttpContext.Current.Server.HtmlDecode(textContent);
                b.Style.Add("text-align", "left");
                // Each row's button in this column gets an ID made unique by the row index.
                b.ID = _arColumnSources[i] + "_" + iStart;
                tc.Controls.Add(b);
              }
              else if (ListControl.ContainsFlag(_arColumnFlags[i], ListControlFlags.FLAG_HYPERLINK_FIELD))
              {
                if (ListControl.ContainsFlag(_arColumnFlags[i], ListControlFlags.FLAG_SOURCEISHREF))
                {
                  Literal l = new Literal();
                  // The configured markup gets every URLKey replaced with the encoded RowIdent
                  // value and is emitted as a Literal without encoding.
                  textContent = textContent.Replace(this.URLKey, HttpUtility.UrlEncode(currRow[RowIdent].ToString()));
                  l.Text = textContent;

                  tc.Controls.Add(l);
                }
                else
                {
                  HyperLink hl = new HyperLink();

                  hl.CssClass = "pLink";

                  string sUrl = URL.Replace(this.URLKey, HttpUtility.UrlEncode(currRow[RowIdent].ToString()));
                  if (URLConditionalRowIdent != "" && currRow[URLConditionalRowIdent].ToString() == URLConditionalCheckString)
                    sUrl += URLConditionalAddition;

                  hl.NavigateUrl = sUrl;
                  hl.Text = textContent;

                  tc.Controls.Add(hl);
                }
              }
              else
              {
                tc.Text = textContent;
              }

              // Width and class are applied whatever kind of content the cell holds; the class is
              // pText unless a dynamic column chose another.
              tc.Width = _arColumnWidths[i];
              tc.CssClass = cellCssClass;
              // Set after the content, so it overrides the right alignment given to numbers.
              if (ListControl.ContainsFlag(_arColumnFlags[i], ListControlFlags.FLAG_ALIGN_RIGHT))
                tc.Style["text-align"] = "right";
              else if (ListControl.ContainsFlag(_arColumnFlags[i], ListControlFlags.FLAG_ALIGN_CENTER))
                tc.Style["text-align"] = "center";
              // Hidden columns still create their cells and controls, but these are not rendered.
              tc.Visible = !ListControl.ContainsFlag(_arColumnFlags[i], ListControlFlags.FLAG_HIDDEN_FIELD);
              tr.Cells.Add(tc);
            }

            // The final class is the parity class plus each provider's result separated by spaces,
            // for example "AltRow overdue".
            tr.CssClass = sCssClass;
            foreach (var arStyleProvider in _arRowStyleProviders)
              tr.CssClass += " " + arStyleProvider(currRow);

            this.Rows.Add(tr);
          }
        }
      }

      // Reached when no data is set or the table has no rows. The spanned count includes the
      // invisible hidden header cells.
      if (bPopulated == false)
      {
        TableRow tr = new TableRow();
        TableCell tc = new TableCell();
        if (Rows.Count > 0)
          tc.ColumnSpan = Rows[0].Cells.Count;
        tc.Text = EmptyMessage;
        tc.CssClass = "pText";

        tr.Cells.Add(tc);
        this.Rows.Add(tr);
      }

      // Runs after the rows are built, so the base pre-render sees the finished table.
      base.OnPreRender(e);


    }

    /// <summary>
    /// Standard prerender event, except we need a BlackBerry-friendly rendering.
    /// Since it has problems with horizontal tables, we'll transpose it here so that
    /// it renders as a vertical table.
    /// </summary>
    /// <param name="e"></param>
    protected void RenderBB(EventArgs e)
    {
      // Transposed layout: each data row gives one row holding the hyperlink header and link, then
      // one row per column with the header and the value. Dynamic columns, colour columns, row
      // style providers, link suppression and conditional link text are not used here.
      bool bPopulated = false;

      if (_data != null)
      {
        int i;
        // Fixed pixel widths for the label and value cells in this layout.
        int iLabelColWidth = 50;
        int iValueColWidth = 250;

        // Paging works as in OnPreRender.
        if (_data.Rows.Count > 0) // if we didn't recieve any data - do not setup the table.
        {
          bPopulated = true;
          int iStart = 0;

          Color c;

          int iMinRow = 0;
          int iMaxRow = 0;

          if (this.ResultsPerPage != 0)
          {
            iMinRow = this.ResultsPerPage * this.ResultPage;
            iMaxRow = iMinRow + this.ResultsPerPage - 1;
          }
          else
          {
            iMinRow = 0;
            iMaxRow = _data.Rows.Count;
          }

          for (iStart = iMinRow; iStart < _data.Rows.Count && iStart <= iMaxRow; iStart++)
          {

            DataRow currRow = _data.Rows[iStart];
            TableRow tr = new TableRow();
            // Here even indexes get Alt2RowColor, the opposite of the standard layout.
            if (iStart % 2 != 0)
              c = DrawingColors.AltRowColor;
            else
              c = DrawingColors.Alt2RowColor;

            tr.CssClass = (c == DrawingColors.AltRowColor ? "AltRow" : "Alt2Row");

            //=========================================
            //  If we have a hyperlink, insert it first and set its width.
            //=========================================
            if (this.HyperlinkHeader.Length > 0)
            {
              TableCell labelCell = new TableCell();
              labelCell.Text = this.HyperlinkHeader;
              labelCell.Width = new Unit(iLabelColWidth);
              labelCell.CssClass = "pBBLabelCell";
              tr.Cells.Add(labelCell);

              TableCell contentCell = new TableCell();
              HyperLink hl = new HyperLink();

              hl.CssClass = "pLink";

              string sUrl = URL.Replace(this.URLKey, HttpUtility.UrlEncode(currRow[this.RowIdent].ToString()));
              if (URLConditionalRowIdent != "" && currRow[URLConditionalRowIdent].ToString() == URLConditionalCheckString)
                  sUrl += URLConditionalAddition;

              hl.NavigateUrl = sUrl;
              hl.Text = HyperlinkText;

              contentCell.Controls.Add(hl);
              contentCell.Width = new Unit(iValueColWidth);
              contentCell.BackColor = c;
              tr.Cells.Add(contentCell);
            }

            // Added even when there is no hyperlink header, in which case the row has no cells.
            this.Rows.Add(tr);

            // add the columns and their respective widths
            for (i = 0; i < _NumberOfColumns; i++)
            {
              // first, add a row for the label
              TableRow labelRow = new TableRow(); // label
              // Each column's label row also receives the value cell below, so label and value
              // share one row.
              labelRow.CssClass = (c == DrawingColors.AltRowColor ? "AltRow" : "Alt2Row");
              TableCell labelCell = new TableCell();
              labelCell.Text = _arColumnHeaders[i];
              labelCell.BackColor = c;
              labelCell.CssClass = "pBBLabelCell";
              labelCell.Width = new Unit(iLabelColWidth);
              labelRow.Cells.Add(labelCell);
              this.Rows.Add(labelRow);

              // Content handling.
              TableCell tc = new TableCell();
              string sListBoxContent;

              // Value formatting matches the standard layout, apart from the right alignment for
              // numbers.
              if (ListControl.ContainsFlag(_arColumnFlags[i], ListControlFlags.FLAG_SOURCEISHREF))
              {
                sListBoxContent = _arColumnSources[i];
              }
              else
              {
                  object o = currRow[_arColumnSources[i]];

                  if (object.Equals(o, System.DBNull.Value))
                      sListBoxContent = "";
                  else switch (Type.GetTypeCode(o.GetType()))
                  {
                      case System.TypeCode.DateTime: // Handle DateTime
                          sListBoxContent = ListControl.GetDateString(ref o, _arColumnFlags[i]);
                          break;
                      case System.TypeCode.Decimal: // Handle Decimal & Double
                      case System.TypeCode.Double:
                          if (ListControl.ContainsFlag(_arColumnFlags[i], ListControlFlags.FLAG_DECIMAL_FORMAT))
                              sListBoxContent = Globals.Environment.Format.Double(Convert.ToDouble(o), _arColumnDigits[i]);
                          else
                              sListBoxContent = o.ToString();
                          break;
                      case System.TypeCode.Boolean: // Handle Bool
                          sListBoxContent = GetBoolString(ref o);
                          break;
                      default:
                          sListBoxContent = o.ToString(); // every other field type
                          break;
                  }
                  // Encoding also needs HttpContext.Current; OnPreRender's check has already
                  // guaranteed it.
                  sListBoxContent = HttpContext.Current.Server.HtmlEncode(sListBoxContent);
              }
              // TextBox IDs use the same pattern as the standard layout, so they depend on unique
              // RowIdent values too.
              if (ListControl.ContainsFlag(_arColumnFlags[i], ListControlFlags.FLAG_TEXT_CONTROL))
              {
                TextBox tb = new TextBox();
                tb.ID = this.ID + _arColumnSources[i] + "_" + currRow[this.RowIdent].ToString();
                tb.Text = sListBoxContent;
                tc.Controls.Add(tb);
              }
              else if (ListControl.ContainsFlag(_arColumnFlags[i], ListControlFlags.FLAG_HYPERLINK_FIELD))
              {
                if (ListControl.ContainsFlag(_arColumnFlags[i], ListControlFlags.FLAG_SOURCEISHREF))
                {
                  Literal l = new Literal();
                  sListBoxContent = sListBoxContent.Replace(this.URLKey, HttpUtility.UrlEncode(currRow[RowIdent].ToString()));
                  l.Text = sListBoxContent;

                  tc.Controls.Add(l);
                }
                else
                {
                  HyperLink hl = new HyperLink();

                  hl.CssClass = "pLink";

                  string sUrl = URL.Replace(this.URLKey, HttpUtility.UrlEncode(currRow[RowIdent].ToString()));
                  // In this layout the addition is joined with "&", so URLConditionalAddition
                  // should not start with one.
                  if (URLConditionalRowIdent != "" && currRow[URLConditionalRowIdent].ToString() == URLConditionalCheckString)
                    sUrl += "&" + URLConditionalAddition;

                  hl.NavigateUrl = sUrl;
                  hl.Text = sListBoxContent;

                  tc.Controls.Add(hl);
                }
              }
              else if (ListControl.ContainsFlag(_arColumnFlags[i], ListControlFlags.FLAG_LINKBUTTON_FIELD))
              {
                // We've got to do the link encoding/processing here, as well as we don't want
                // the Response.Redirect base stuff (server.httpencode) that would occur otherwise
                Button b = new Button();
                // Unlike the standard layout, the button text is not HTML-decoded here.
                string sUrl = URL.Replace(this.URLKey, HttpUtility.UrlEncode(currRow[this.RowIdent].ToString()));
                if (URLConditionalRowIdent != "" && currRow[URLConditionalRowIdent].ToString() == URLConditionalCheckString)
                  sUrl += "&" + URLConditionalAddition;

                b.CssClass = "pButtonLink";
                b.CommandArgument = sUrl;
                b.Text = sListBoxContent;
                b.Style.Add("text-align", "left");
                b.ID = _arColumnSources[i] + "_" + iStart;
                tc.Controls.Add(b);
              }
              else
              {
                tc.Text = sListBoxContent;
              }
              tc.Width = new Unit(iValueColWidth);
              tc.CssClass = "pBBTextCell";
              // A hidden column hides the whole row, label included.
              labelRow.Visible = !ListControl.ContainsFlag(_arColumnFlags[i], ListControlFlags.FLAG_HIDDEN_FIELD);
              labelRow.Cells.Add(tc);
              this.Rows.Add(labelRow);
            }
          }
        }
      }

      // There is no header row in this layout, so the empty message gets no column span.
      if (bPopulated == false)
      {
        TableRow tr = new TableRow();
        TableCell tc = new TableCell();
        tc.Text = EmptyMessage;

        tr.Cells.Add(tc);
        this.Rows.Add(tr);
      }

      // The base pre-render runs here, and the caller returns straight after.
      base.OnPreRender(e);
    }

    /// <summary>
    /// Converts the value with Convert.ToBoolean and returns the localized yes or no string.
    /// </summary>
    private string GetBoolString(ref object col)
    {
      if (Convert.ToBoolean(col) == true)
        return Strings.YES;

      return Strings.NO;
    }
  }
}
