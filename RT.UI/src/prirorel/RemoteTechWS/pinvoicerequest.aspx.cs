/*
 * Lets a technician choose how the invoice for the current call is requested: no invoice, by email
 * or by fax. Page_Load only localizes the controls. btnOK_Click checks the address that belongs to
 * the checked option and stores it with SBL_Call.SetInvoiceInfo for this.CallID, then goes to
 * pcalls.aspx. Invalid input shows a message and the page stays open.
 */
using System;

using prirorel.ServerBLObjects;

namespace prirorel.RemoteTechWS
{

	///<summary>
	///Page_Access_UI_Call_Control
	///</summary>
    public partial class pinvoicerequest : DGPDAPage_Call
    {
        private void LocalizeControls()
        {
            LocalizeControl(radNone, "NONE");
            LocalizeControl(radEmail, "EMAIL");
            LocalizeControl(radFax, "FAX");
            LocalizeControl(btnOK, "ADD");
        }

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void Page_Load(object sender, EventArgs e)
		{
			LocalizeControls();
		}

		private void LoadUI()
		{
		}

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, StripAfterObfuscation = true)]
        protected void btnOK_Click(object sender, EventArgs e)
		{
			try
			{
				// Email is tested before fax. If neither is checked, the page returns to
				// pcalls.aspx without storing anything.
				if (radEmail.Checked)
				{
					if (TA.Core.Validation.ValidateEmailAddress(txtEmail.Text))
					{
						SBL_Call.SetInvoiceInfo(this.CallID, Globals.Constants.InvoiceRequestMethod.Email, txtEmail.Text);
                        Globals.Environment.Redirect("pcalls.aspx");
                    }
					else
					{
                        Globals.Environment.MsgBox(RT.Localization.Strings.EMAIL_ADDRESS_IS_INVALID_PLEASE_VERIFY_IT_AND_TRY_AGAIN);
                    }
				}
				else if (radFax.Checked)
				{
					// Only the validation sees the fax number with parentheses and hyphens
					// removed, so "(12)345-6789" is checked as "123456789". The text is stored
					// exactly as typed.
					if (TA.Core.Validation.ValidateFaxNumber(txtFax.Text.Replace("(", "").Replace(")", "").Replace("-", "")))
					{
						SBL_Call.SetInvoiceInfo(this.CallID, Globals.Constants.InvoiceRequestMethod.Fax, txtFax.Text);
                        Globals.Environment.Redirect("pcalls.aspx");
                    }
					else
					{
                        Globals.Environment.MsgBox(RT.Localization.Strings.FAX_NUMBER_IS_INVALID_PLEASE_VERIFY_IT_AND_TRY_AGAIN);
                    }
				}
				else
				{
                    Globals.Environment.Redirect("pcalls.aspx");
                }
			}
			catch (Exception ex)
			{
				// An exception from validation, saving or redirecting is shown here, and the page
				// is not left.
				Globals.Environment.DisplayError(ex);
			}

			LoadUI();
		}
	}
}
