/*
 * Base page for the PDA client pages. On load it sets the client platform to PDA, runs an
 * overridable access check and a menu-click redirect, then localizes the page. It keeps a
 * per-request dictionary of hidden values: these are read from the request, can be changed by the
 * page, and are written back as hidden fields when the page renders. Derived pages must call
 * acquireHiddenValues in the Page_Load that base.OnLoad raises, or OnLoad throws, and DisplayError
 * reports it. OnPreLoad opens the page connection and OnUnload closes it, and view state is kept
 * in session under the page type name instead of in the page.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using DG.DB;

using Globals;

using WebControls.Controls;
using RT.Localization;


public abstract class DGPDAPage : NoCachePage
{
	/// <summary>
	/// Set by acquireHiddenValues; OnLoad checks it after base.OnLoad to make sure each derived
	/// Page_Load made the call.
	/// </summary>
	bool _bAcquiredHiddenValues;

	/// <summary>
	/// Looks the key up in Strings and fills its placeholders from parameters. The result goes into
	/// the tooltip and, for the listed control types, into the visible text. The switch matches the
	/// exact runtime type name, so a subclass of one of these controls gets only the title. A key
	/// missing from the resources gives a null format string, and string.Format then throws
	/// ArgumentNullException.
	/// </summary>
	protected void LocalizeControl(WebControl control, string localizationKey, params object[] parameters)
	{
		string text = string.Format(Strings.ResourceManager.GetString(localizationKey), parameters);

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
			case "System.Web.UI.WebControls.TextBox":
				((TextBox)control).Text = text;
				break;
			// For a drop-down the text is not shown. It selects the item whose value, or failing
			// that whose text, equals the localized string, and leaves the selection alone when
			// nothing matches.
			case "System.Web.UI.WebControls.DropDownList":
				ListItem item = ((DropDownList)control).Items.FindByValue(text) ?? ((DropDownList)control).Items.FindByText(text);
				if (item != null)
					((DropDownList)control).SelectedValue = item.Value;
				break;
		}
	}

	/// <summary>
	/// Same type dispatch as LocalizeControl but with literal text and no TextBox or DropDownList
	/// case, so those controls receive only the title attribute.
	/// </summary>
	protected void SetTitleAndText(WebControl control, string text)
	{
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

	/// <summary>
	/// Values carried across postbacks as hidden form fields: filled from the request by
	/// acquireHiddenValues, changed by setPageHiddenValue and emitted in Render.
	/// </summary>
	Dictionary<string, string> _PageHiddenValues = new Dictionary<string, string>();
	/// <summary>
	/// Complete script tags, queued by setControlFocus, that Render writes after the page markup.
	/// </summary>
	List<string> _sDelayedScripts = new List<string>();

	public DGPDAPage()
	{
		_bAcquiredHiddenValues = false;
		// The ID is the runtime type name, and it prefixes the session keys used by the page
		// session storage methods, so every instance of the same page type in one session shares
		// those entries.
		ID = GetType().Name;
	}

	/// <summary>
	/// A derived page returns true to make OnLoad end the request with 403 before any menu handling
	/// or localization.
	/// </summary>
	protected virtual bool DenyAccess()
	{
		return false;
	}

	protected override void OnLoad(EventArgs e)
	{
		try
		{
			Globals.Environment.ClientPlatform = "PDA";

			if (DenyAccess())
			{
				Response.Clear();
				Response.StatusCode = 403;
				Response.End();
				return;
			}

			// On a postback that carries a DGMenuClick form field, a non-empty value is a URL to
			// redirect to. A page implementing IDGMenuClick can block the redirect by returning
			// false from MenuClick.
			if (IsPostBack == true && Request.Form["DGMenuClick"] != null)
			{
				string sURL = "";
				sURL = Request.Form["DGMenuClick"];
				if (sURL.Length > 0)
				{
					if (this is IDGMenuClick)
					{
						if (((IDGMenuClick)this).MenuClick())
							Globals.Environment.Redirect(sURL);
					}
					else
					{
						Globals.Environment.Redirect(sURL);
					}
				}
			}

			// Localize runs on every request, postbacks included, before base.OnLoad raises the
			// derived Page_Load.
			Localize();

			base.OnLoad(e);
			if (_bAcquiredHiddenValues == false)
			{
				throw new ApplicationException("System Error: You must call acquireHiddenValues in the Page_Load event of pages that are derived from DGPage.");
			}

		}
		catch(Exception ex)
		{
			// Any failure in these steps, including a missing acquireHiddenValues call, is passed
			// to DisplayError instead of propagating.
			Globals.Environment.DisplayError(ex);
		}
	}

	protected virtual void Localize()
	{

	}

	/// <summary>
	/// Hidden fields are registered before base.Render so they are emitted with the form. Queued
	/// scripts are written afterwards, so they follow the markup of the elements they refer to.
	/// </summary>
	protected override void Render(HtmlTextWriter writer)
	{
		foreach (string _key in _PageHiddenValues.Keys)
		{
			ClientScript.RegisterHiddenField(_key, _PageHiddenValues[_key]);
		}
		base.Render(writer);
		foreach (string sScript in _sDelayedScripts)
		{
			Response.Write(sScript);
		}
	}

	/// <summary>
	/// Initializes the environment and opens the connection before the Load phase, so derived
	/// Page_Load handlers can use them. On a first request it re-authenticates; if that throws
	/// ApplicationException, the error is shown, the user is logged out, and base.OnPreLoad is
	/// skipped.
	/// </summary>
	protected override void OnPreLoad(EventArgs e)
	{
		Globals.Environment.Init(this);
		
		Globals.Environment.OpenPageConnection(false,false);

		try
		{
			if (!IsPostBack)
			{
				prirorel.RemoteTechWS.InternalUtils.ReAuthenticate();
			}
		}
		catch(ApplicationException exc)
		{
			Globals.Environment.DisplayError(exc);
			Globals.Environment.Logout(true);
			return;
		}

		base.OnPreLoad(e);
	}

	
	/// <summary>
	/// Registers the script under a key for this page type, so ClientScript ignores a second
	/// registration with the same key.
	/// </summary>
	void AddScript(string sKey, string sScript)
	{
		ClientScript.RegisterClientScriptBlock(this.GetType(), sKey, "<script type='text/javascript' language='javascript'>" + sScript + "</script>");
	}

	/// <summary>
	/// Closes the connection opened in OnPreLoad.
	/// </summary>
	protected override void OnUnload(EventArgs e)
	{
		Globals.Environment.ClosePageConnection();

		base.OnUnload(e);
	}

	/// <summary>
	/// Queues a focus script for Render. On BlackBerry the element is found by id, elsewhere by
	/// name in the first form, and in both cases the server-side control.ID is used as that name.
	/// </summary>
	protected void setControlFocus(Control control)
	{
		string sScript = "<script type='text/javascript' language='javascript'>";

		if (Globals.Environment.PDA.IsBlackberry == true)
		{
			sScript += "document.getElementById('" + control.ID + "').focus();";
		}
		else
		{
			sScript += "document.forms[0]." + control.ID + ".focus();";
		}
		
		sScript += "</script>";
		_sDelayedScripts.Add(sScript);
	}

	/// <summary>
	/// Marks the required call as made and copies each listed key found in the request into the
	/// store. Request[key] also searches the query string, not only posted fields. Absent keys are
	/// skipped, so getPageHiddenValue throws for them unless setPageHiddenValue runs first. Listing
	/// a key twice makes Dictionary.Add throw.
	/// </summary>
	protected void acquireHiddenValues(params string[] PageHiddenValueKeys)
	{
		_bAcquiredHiddenValues = true;

		if (PageHiddenValueKeys != null)
		{
			foreach (string _key in PageHiddenValueKeys)
			{
                if(Request[_key] != null)
				{
					_PageHiddenValues.Add( _key,  Request[_key].ToString());                    
				}
			}

		}
	}
	
	protected void Close()
	{
		AddScript("closeme", "window.close();");
	}

	/// <summary>
	/// The script falls back to window.dialogArguments when there is no opener. It passes the
	/// escaped value to the opener's setReturnValue, then closes the window.
	/// </summary>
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

	/// <summary>
	/// Session values persist in the user's session across requests; hidden values travel only with
	/// this page's own postbacks.
	/// </summary>
	protected string getPageLevelStorage(string sKey, enPageLevelStorageType st)
	{
		switch (st)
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
		switch (st)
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

	/// <summary>
	/// Throws KeyNotFoundException when the key was neither acquired nor set.
	/// </summary>
	protected string getPageHiddenValue(string sKey)
	{
		return _PageHiddenValues[sKey];
	}

	/// <summary>
	/// Uses indexer assignment, so it adds or overwrites, unlike acquireHiddenValues, which throws
	/// on a duplicate key.
	/// </summary>
	protected void setPageHiddenValue(string sKey, string sValue)
	{
		_PageHiddenValues[sKey] = sValue;
	}

	/// <summary>
	/// The session key is the page ID followed by sKey; for example, ID Page1 and key Step give
	/// Page1Step. A missing entry returns null.
	/// </summary>
	protected string getPageSessionValue(string sKey)
	{
		return (string)(System.Web.HttpContext.Current.Session[this.ID + sKey]);
	}

	protected void setPageSessionValue(string sKey, string sValue)
	{
		System.Web.HttpContext.Current.Session[this.ID + sKey] = sValue;
	}
	
	/// <summary>
	/// Reads the session entry named after the page type. Only the most recently saved view state
	/// per page type per session is available, shared by every open window of that page.
	/// </summary>
	protected override object LoadPageStateFromPersistenceMedium()
	{
		return Session[GetType().Name];
	}

	protected override void SavePageStateToPersistenceMedium(object viewState)
	{
		Session[GetType().Name] = viewState;
	}
}
