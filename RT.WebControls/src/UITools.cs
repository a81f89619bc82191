/*
 * Helpers for selecting list entries by value and sizing multi-line text boxes to their content.
 */
using System;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace WebControls
{
	public class UITools
	{
		public static void SelectInDdl(string sKey, DropDownList ddl)
		{
			// Selects the first item whose value equals sKey exactly. With no match, the selection
			// stays as it was.
			for (int i = 0; i < ddl.Items.Count; i++)
				if (ddl.Items[i].Value == sKey)
				{
					ddl.SelectedIndex = i;
					break;
				}
		}
		public static void SelectInDdl(string sKey, HtmlSelect ddl)
		{
			for (int i = 0; i < ddl.Items.Count; i++)
				if (ddl.Items[i].Value == sKey)
				{
					ddl.SelectedIndex = i;
					break;
				}
		}

		public static void ResizeTextbox(TextBox txt)
		{
			string[] arraybrks = txt.Text.Split(new string[] { "\n", "\r\n" }, StringSplitOptions.None);
			// Starts one row above the line count and adds a row whenever a word would push a line
			// past Columns. With Columns 10 and "hello world again", the result is 3 rows.
			int numrows = arraybrks.Length + 1;
			for (int i = 0; i < arraybrks.Length; i++)
			{
				string[] arraytabs = arraybrks[i].Split(new string[] { " ", "\t" }, StringSplitOptions.None);
				int rowlength = 0;
				for (int j = 0; j < arraytabs.Length; j++)
				{
					if (rowlength + arraytabs[j].Length > txt.Columns)
					{
						numrows++;
						rowlength = arraytabs[j].Length;
						// A word longer than Columns adds one more row and removes one width from
						// the running length.
						if (rowlength > txt.Columns)
						{
							numrows++;
							rowlength -= txt.Columns;
						}
					}
					else
					{
						rowlength += arraytabs[j].Length + 1;
					}
				}
			}
			txt.Rows = numrows;
		}
	}
}
