/*
 * Renders a list box whose items keep their own HTML attributes in the output and across
 * postbacks. RenderContents writes them into each option tag, SaveViewState packs them beside the
 * base state, and LoadViewState puts them back on the restored items by index.
 */
using System.Collections;
using System.Reflection;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace WebControls.Controls
{
	[Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
	public class ListBox2 : ListBox
	{
		protected override void RenderContents(HtmlTextWriter writer)
		{
			for (int i = 0; i < Items.Count; i++)
			{
				ListItem item = Items[i];
				writer.WriteBeginTag("option");
				if (item.Selected)
				{
					writer.WriteAttribute("selected", "selected", false);
				}
				writer.WriteAttribute("value", item.Value, true);
				if (Items[i].Attributes.Count > 0)
				{
					IEnumerator keys = Items[i].Attributes.Keys.GetEnumerator();
					while (keys.MoveNext())
					{
						writer.WriteAttribute(keys.Current.ToString(), Items[i].Attributes[keys.Current.ToString()]);
					}
				}

				writer.Write('>');
				// Text is HTML-encoded into the writer, so markup in an item's text shows as
				// literal characters.
				HttpUtility.HtmlEncode(item.Text, writer);
				writer.WriteEndTag("option");
				writer.WriteLine();
			}
		}
		protected override object SaveViewState()
		{
			// Slot 0 holds the base state, and slot i+1 holds item i's attributes as a flat key,
			// value, key, value array. For two items where only the second has title=x, this gives
			// { base, null, { "title", "x" } }.
			object[] states = new object[Items.Count + 1];
			object baseState = base.SaveViewState();
			states[0] = baseState;

			bool hasAttribute = false;

			for (int i = 0; i < Items.Count; i++)
			{
				if (Items[i].Attributes.Count > 0)
				{
					hasAttribute = true;
					object[] attributes = new object[Items[i].Attributes.Count * 2];
					int j = 0;
					foreach (string key in Items[i].Attributes.Keys)
					{
						attributes[j++] = key;
						attributes[j++] = Items[i].Attributes[key];
					}
					states[i + 1] = attributes;
				}
			}

			// With no attributes anywhere, the plain base state is returned, and LoadViewState
			// tells it apart because it is not an object array.
			if (hasAttribute)
			{
				return (states);
			}
			return (baseState);
		}
		protected override void LoadViewState(object savedState)
		{
			if (savedState == null)
			{
				return;
			}

			if (savedState is object[])
			{
				object[] states = (object[])savedState;
				// The base state loads first, so Items holds the restored entries before
				// attributes are attached to Items[i - 1].
				base.LoadViewState(states[0]);

				for (int i = 1; i < states.Length; i++)
				{
					if (states[i] != null)
					{
						object[] attributes = (object[])states[i];

						for (int j = 0; j < attributes.Length; j += 2)
						{
							Items[i - 1].Attributes.Add(attributes[j].ToString(), attributes[j + 1].ToString());
						}
					}
				}
				return;
			}
			base.LoadViewState(savedState);
		}
	}
}
