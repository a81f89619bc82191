/*
 * Time entry control made of an hour text box, a minute text box and an AM/PM drop-down, exposed
 * as a string through Text and as a TimeSpan through Time. Each child ID is UniqueID plus a fixed
 * suffix, and both Text accessors call EnsureChildControls before looking the children up by those
 * IDs. Time reads and writes through Text. A client script clamps typed hours to 01–12 and minutes
 * to 00–59 on each key release.
 */
using System;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace WebControls.Controls
{
	/// <summary>
	/// Summary description for TimePicker.
	/// </summary>
	[Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
	[ValidationProperty("Text")]
	public class ThreePartTimePicker : WebControl, INamingContainer
	{
		protected override void CreateChildControls()
		{
			EnableViewState = true;
			// The Hour, Minute and AMPM suffixes must match the FindChild lookups in Text.
			TextBox txtHours = new TextBox { EnableViewState = true, Width = 20, MaxLength = 2, ID = UniqueID + "Hour" };
			txtHours.Attributes.Add("SIZE", "1");
			txtHours.Attributes.Add("onkeyup", "checkHours(this)");

			TextBox txtMinutes = new TextBox { EnableViewState=true, Width=20, MaxLength=2, ID = UniqueID + "Minute" };
			txtMinutes.Attributes.Add("SIZE", "1");
			txtMinutes.Attributes.Add("onkeyup", "checkMinutes(this)");


			DropDownList frmTimeAMPM = new DropDownList { EnableViewState=true, ID = UniqueID + "AMPM" };;
			frmTimeAMPM.Items.Clear();
			frmTimeAMPM.Items.Add(new ListItem { Text="AM", Value="AM" });
			frmTimeAMPM.Items.Add(new ListItem { Text="PM", Value="PM" });

			Controls.Add(txtHours);
			Controls.Add(new LiteralControl(":"));
			Controls.Add(txtMinutes);
			Controls.Add(new LiteralControl("&nbsp;"));
			Controls.Add(frmTimeAMPM);

			// Every instance uses the same script key, so only the first picker on the page to
			// build its children registers the functions.
			if(!Page.ClientScript.IsClientScriptBlockRegistered("DateTimePicker"))
			{
				string script = @"
                function checkHours(txt) 
                {
                    if (txt.value !== '') {
						var hours = parseInt(txt.value);
						if (isNaN(hours) || hours <= 0)
	                        txt.value = '01';
						else if (hours > 12)
							txt.value = '12';
					}
				} 
                function checkMinutes(txt) 
                {
					if (txt.value !== '') {
	                    var minutes = parseInt(txt.value);
		                if (isNaN(minutes) || minutes < 0)
			                txt.value = '00';
				        else if (minutes > 59)
					        txt.value = '59';
					}
                }";

				Page.ClientScript.RegisterClientScriptBlock(GetType(), "DateTimePicker", script, true);
			}
		}
		
		protected override void Render(HtmlTextWriter writer)
		{
			EnsureChildControls();
			RenderChildren(writer);
		}

		private Control FindChild(string id)
		{
			foreach (Control c in Controls)
			{
				// Only direct children are searched, and the literal separators have no ID, so
				// they never match.
				if (c.ID == id) return c;
			}
			return null;
		}

		public TimeSpan Time 
		{
			get 
			{
				// Text is parsed back into a DateTime, and only its hour and minute are kept, in
				// 24-hour form.
				DateTime dt = DateTime.Parse(Text);
				return new TimeSpan(dt.Hour, dt.Minute, 0);
			}
			set
			{
				string H = "";
				string M = "";
				string ap = "";
				
				// Hours 0–11 give AM, 12 stays 12 PM, and 13–23 have 12 taken off. For 13:05 the
				// string is "01:05 PM". Hour 0 gives "00", which the Text setter turns into 12.
				if( value.Hours<12 )
				{
					H = value.Hours.ToString();
					if( H.Length == 1 ) {
						H = "0" + H;
					}
					ap = "AM";
				}
				else if( value.Hours == 12 )
				{
					H = value.Hours.ToString();
					if( H.Length == 1 ) {
						H = "0" + H;
					}
					ap = "PM";
				}
				else
				{
					H = (value.Hours-12).ToString();
					if( H.Length == 1 ) {
						H = "0" + H;
					}
					ap = "PM";
				} 

				M = value.Minutes.ToString();
				if( M.Length == 1 ) {
					M = "0" + M;
				}

				this.Text =H + ":" + M + " " + ap;
			}
		}

		public string Text 
		{
			get 
			{
				EnsureChildControls();
				string dateTime = "";

				TextBox txt = (TextBox)FindChild(UniqueID + "Hour");
				// Empty fields are filled in the child box itself, so the defaults also appear on
				// the page after a read.
				if( txt.Text.Length == 0 || txt.Text == null ) {
					txt.Text = "01";
				}
				dateTime += txt.Text + ":";

				txt = (TextBox)FindChild(UniqueID + "Minute");
				if( txt.Text == "" || txt.Text == null ) {
					txt.Text = "00";
				}
				dateTime += txt.Text;

				DropDownList ddl = (DropDownList)FindChild(UniqueID + "AMPM");
				// The suffix follows the minutes with no space, as in "01:05PM".
				dateTime += ddl.SelectedValue;

				return dateTime;
			}
			set
			{
				EnsureChildControls();
				DateTime dt = DateTime.Parse(value);

				TextBox txtHr = (TextBox)FindChild(UniqueID + "Hour");
				// The 24-hour value is folded to 1–12: 0 becomes 12 and 13 becomes 1, with a
				// leading zero added below 10.
				int hour = dt.Hour % 12;
				if (hour == 0) { hour = 12; }
				txtHr.Text = hour > 9 ? hour.ToString() : "0" + hour.ToString();

				TextBox txtMin = (TextBox)FindChild(UniqueID + "Minute");
				txtMin.Text = dt.Minute > 9 ? dt.Minute.ToString() : "0" + dt.Minute.ToString();

				DropDownList ddlAMPM = (DropDownList)FindChild(UniqueID + "AMPM");
			
				ddlAMPM.SelectedValue = dt.Hour>11 ? "PM" : "AM";

			}
		}
	}
}
