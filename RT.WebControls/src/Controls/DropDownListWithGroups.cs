using System.Reflection;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace WebControls.Controls
{
	/// <summary>
	/// A DropDownList whose items can be put under option groups. AddItemGroup starts a group and
	/// every item added to Items after it goes into that group, up to the next AddItemGroup. A
	/// group is kept in Items as a marker item whose value starts with GroupValuePrefix, so it is
	/// saved in view state with the items and removed by Items.Clear; it is rendered as an
	/// optgroup, never as an option.
	/// </summary>
	[Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
	public class DropDownListWithGroups : DropDownList
	{
		private const string GroupValuePrefix = "\u0001optgroup:";

		/// <summary>
		/// Starts a new group labelled sLabel; the label is HTML-encoded when rendered.
		/// </summary>
		public void AddItemGroup(string sLabel)
		{
			ListItem group = new ListItem(sLabel, GroupValuePrefix + Items.Count);
			group.Enabled = false;
			Items.Add(group);
		}

		private static bool IsItemGroup(ListItem item)
		{
			return item.Value.StartsWith(GroupValuePrefix, System.StringComparison.Ordinal);
		}

		/// <summary>
		/// Written by hand so the group markers become optgroup tags; value and text are
		/// HTML-encoded. A group with no items after it renders as an empty optgroup. Only the
		/// first selected item is marked, as a DropDownList allows one.
		/// </summary>
		protected override void RenderContents(HtmlTextWriter writer)
		{
			bool bGroupOpen = false;
			bool bSelected = false;
			for (int i = 0; i < Items.Count; i++)
			{
				ListItem item = Items[i];
				if (IsItemGroup(item))
				{
					if (bGroupOpen)
					{
						writer.WriteEndTag("optgroup");
						writer.WriteLine();
					}
					writer.WriteBeginTag("optgroup");
					writer.WriteAttribute("label", item.Text, true);
					writer.Write('>');
					writer.WriteLine();
					bGroupOpen = true;
					continue;
				}

				writer.WriteBeginTag("option");
				if (item.Selected && !bSelected)
				{
					writer.WriteAttribute("selected", "selected", false);
					bSelected = true;
				}
				if (!item.Enabled)
				{
					writer.WriteAttribute("disabled", "disabled", false);
				}
				writer.WriteAttribute("value", item.Value, true);
				if (item.Attributes.Count > 0)
				{
					item.Attributes.Render(writer);
				}
				// Post-back values are checked against the options registered here.
				if (Page != null)
				{
					Page.ClientScript.RegisterForEventValidation(UniqueID, item.Value);
				}

				writer.Write('>');
				HttpUtility.HtmlEncode(item.Text, writer);
				writer.WriteEndTag("option");
				writer.WriteLine();
			}
			if (bGroupOpen)
			{
				writer.WriteEndTag("optgroup");
				writer.WriteLine();
			}
		}
	}
}
