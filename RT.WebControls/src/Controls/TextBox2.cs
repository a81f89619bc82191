/*
 * Ties a text box to a button so that a key press in the box calls a client-side SubmitForm
 * function with that button's form element. Setting ButtonToTie walks up from the button to its
 * enclosing server form to get the form's client ID, falls back to the page's first form, and
 * passes that reference to TieButton, which writes the onkeydown attribute.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace WebControls.Controls
{
    /// <summary>
    /// This TextBox2 provides the ability to tie a textbox to a button for one-click processing when using the
    /// Enter key.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, Feature = "renaming", StripAfterObfuscation = true)]
    public class TextBox2 : TextBox
    {
        /// <summary>
        /// Write-only. The text box's onkeydown calls SubmitForm with the button's form element,
        /// found through the button's UniqueID.
        /// </summary>
        public System.Web.UI.Control ButtonToTie
        {
            set
            {
                System.Web.UI.Control btn = value;

                System.Web.UI.Control textBox = this;

                string formName;

                try
                {
                    int i = 0;

                    // Climbs the parent chain, stopping at the first HtmlForm or at the Page, or
                    // after 500 steps. If the chain ends in null before either is found, the next
                    // Parent access throws and the catch uses forms[0].
                    System.Web.UI.Control parent = btn.Parent; 

                    while (!(parent is HtmlForm || parent is Page) && i < 500)
                    {
                        parent = parent.Parent;
                        i++;
                    }

                    if (parent is HtmlForm)
                    {
                        formName = parent.ClientID;
                    }
                    else
                    {
                        // Reached when the climb stops at the Page or hits the step cap, so the
                        // script falls back to the document's first form.
                        formName = "forms[0]";
                    }
                }
                catch
                {
                    formName = "forms[0]";
                }

                TieButton(textBox, btn, formName);
            }
        }

        private static void TieButton(Control TextBoxToTie, Control ButtonToTie, string formName)
        {
            // For a form with ClientID "form1" and a button with UniqueID "ctl00$Save", this
            // yields SubmitForm(event, document.form1.elements['ctl00$Save']);.
            string jsString = "SubmitForm(event, document." + formName + ".elements['" + ButtonToTie.UniqueID + "']);";

            // From the setter the control is this TextBox2, which derives from WebControl, so the
            // second branch is the one taken there.
            if (TextBoxToTie is HtmlControl)
            {
                ((HtmlControl)TextBoxToTie).Attributes.Add("onkeydown", jsString);
            }
            else if (TextBoxToTie is WebControl)
            {
                ((WebControl)TextBoxToTie).Attributes.Add("onkeydown", jsString);
            }
            else
            {
                throw new ArgumentException("Control TextBoxToTie should be derived from either System.Web.UI.HtmlControls.HtmlControl or System.Web.UI.WebControls.WebControl", "TextBoxToTie");
            }
        }
    }
}
