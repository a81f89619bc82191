/*
 * Base page for the non-PDA pages, with the same hidden-value store, delayed scripts,
 * window-closing helpers and page-level storage as DGPDAPage, but localizing from AdminStrings.
 * All setup happens inside OnLoad, in this order: set the ID, initialize the environment, open the
 * connection, check access, and localize on the first request only. Then base.OnLoad raises
 * Page_Load, and acquireHiddenValues must have been called by the time it returns. Errors in any
 * of these steps go to DisplayError, and view state uses the default persistence.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using DG.DB;

using Globals;

using RT.Localization;

public class DGPage : NoCachePage
{
	bool _bAcquiredHiddenValues;

	/// <summary>
	/// Resources come from AdminStrings. There is no TextBox or DropDownList case, so those
	/// controls, and subclasses of the listed types, receive only the title attribute.
	/// </summary>
	protected void LocalizeControl(WebControl control, string localizationKey, params object[] parameters)
	{
		string text = string.Format(AdminStrings.ResourceManager.GetString(localizationKey), parameters);

		control.Attributes.Add("title", text);

		// Cannot find a good way to do this without reflection.
		switch (control.GetType().ToString())
		{
			case "System.Web.UI.WebControls.Button":
				((Button)control).Text = text;
				break;
			case "System.Web.UI.WebControls.CheckBox":
				((CheckBox)control).Text = text;
				break;
			case "System.Web.UI.WebControls.HyperLink":
				((HyperLink)control).Text = text;
				break;
			case "System.Web.UI.WebControls.Label":
				((Label)control).Text = text;
				break;
			case "System.Web.UI.WebControls.LinkButton":
				((LinkButton)control).Text = text;
				break;
			case "System.Web.UI.WebControls.RadioButton":
				((RadioButton)control).Text = text;
				break;
		}
	}

	Dictionary<string, string> _PageHiddenValues = new Dictionary<string, string>();
	List<string> _sDelayedScripts = new List<string>();

	public DGPage()
	{
		_bAcquiredHiddenValues = false;
	}

	protected virtual bool DenyAccess()
	{
		return false;
	}

	/// <summary>
	/// Delegates to the string overload with the control's server ID.
	/// </summary>
	protected void setControlFocus( Control control )
	{
		setControlFocus(control.ID);
	}
	
	/// <summary>
	/// Focuses and selects the named field of the first form inside a try/catch, so a missing
	/// element raises no script error. Render writes the script after the page markup.
	/// </summary>
	protected void setControlFocus(string sControlID)
	{
		string sScript = "<script type='text/javascript' language='javascript'>try {";

		sScript += 
				"document.forms[0]." + sControlID + ".focus(); document.forms[0]." + sControlID + ".select();";
	
		sScript += "} catch(e) {}</script>";

		_sDelayedScripts.Add(sScript);
	}

	protected override void OnLoad(EventArgs e)
	{
		try
		{
			// The ID is set here, not in the constructor, so it is null before this point.
			// Session-storage keys depend on it.
			ID = GetType().Name;
			Globals.Environment.Init(this);

			Globals.Environment.OpenPageConnection(false, false);

			if (DenyAccess())
			{
				Response.Clear();
				Response.StatusCode = 403;
				Response.End();
				return;
			}

			// Unlike the PDA base, localization runs only on the first request. Texts set here
			// change after view-state tracking has begun, so postbacks restore them from view
			// state.
			if (!IsPostBack)
			{
				Localize();
			}
			base.OnLoad(e);

			if (_bAcquiredHiddenValues == false)
			{
				throw new ApplicationException("System Error: You must call acquireHiddenValues in the Page_Load event of pages that are derived from DGPage.");
			}

		}
		catch(Exception ex)
		{
			Globals.Environment.DisplayError(ex);
		}
	}

	protected virtual void Localize()
	{

	}
	
	/// <summary>
	/// Hidden fields are registered before the markup renders, and queued focus scripts are written
	/// after it.
	/// </summary>
	protected override void Render(HtmlTextWriter writer)
	{
		foreach (string key in _PageHiddenValues.Keys)
		{
			ClientScript.RegisterHiddenField(key, _PageHiddenValues[key]);
		}
		base.Render(writer);
		foreach (string sScript in _sDelayedScripts)
		{
			Response.Write(sScript);
		}
	}

	private void AddScript(string sKey, string sScript)
	{
		ClientScript.RegisterClientScriptBlock(this.GetType(), sKey, "<script type='text/javascript' language='javascript'>" + sScript + "</script>");
	}

	protected override void OnUnload(EventArgs e)
	{
		Globals.Environment.ClosePageConnection();

		base.OnUnload(e);
	}

	/// <summary>
	/// Unlike the PDA version this takes a plain array, so callers pass null or an explicit array.
	/// Keys missing from the request are skipped, and a duplicate key makes Add throw.
	/// </summary>
	protected void acquireHiddenValues(string[] PageHiddenValueKeys)
	{
		_bAcquiredHiddenValues = true;

		if( PageHiddenValueKeys != null )
		{
			foreach( string key in PageHiddenValueKeys )
			{
				if( Request[key] != null)
				{
                    _PageHiddenValues.Add(key, Request[key].ToString());
				}
			}
		}
	}
	
	protected void Close()
	{
		AddScript("closeme", "window.close();");
	}

	protected void Close(string sRetVal)
	{
		AddScript("closewithvalue", "if( !window.opener ) { var opener = window.dialogArguments; } opener.setReturnValue( '" + Globals.Environment.PrepJavaScriptString(sRetVal) + "' ); window.close();");
	}
	#region enum PageLevelStorageType
	protected enum enPageLevelStorageType
	{
		Session,
		HiddenField
	}
	#endregion

	protected string getPageLevelStorage(string sKey, enPageLevelStorageType st)
	{
		switch( st )
		{
			case enPageLevelStorageType.Session:
				return getPageSessionValue(sKey);
			case enPageLevelStorageType.HiddenField:
				return getPageHiddenValue(sKey);
			default:
				throw new ApplicationException("Unknown PageLevelStorageType");
		}
	}

	protected void setPageLevelStorage(string sKey, string sValue, enPageLevelStorageType st)
	{
		switch( st )
		{
			case enPageLevelStorageType.Session:
				setPageSessionValue(sKey, sValue);
				break;
			case enPageLevelStorageType.HiddenField:
				setPageHiddenValue(sKey, sValue);
				break;
			default:
				throw new ApplicationException("Unknown PageLevelStorageType");
		}
	}

	protected string getPageHiddenValue(string sKey)
	{
		return _PageHiddenValues[sKey];
	}

	protected void setPageHiddenValue(string sKey, string sValue)
	{
		_PageHiddenValues[sKey] = sValue;
	}

	/// <summary>
	/// Private here, so derived pages reach session storage only through getPageLevelStorage and
	/// setPageLevelStorage with Session; the key is the page ID followed by sKey.
	/// </summary>
	private string getPageSessionValue(string sKey)
	{
		return (string)(System.Web.HttpContext.Current.Session[this.ID + sKey]);
	}

	private void setPageSessionValue(string sKey, string sValue)
	{
		System.Web.HttpContext.Current.Session[this.ID + sKey] = sValue;
	}
}
