/*
 * Declares CompleteInfo, a plain data holder for a mode, a signature image, name and time, email
 * addresses, an incomplete code with remarks and materials, and errors to skip. It also declares
 * loader, a no-cache page with only a title bar field.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;

using Globals;
using RT.Localization;

using prirorel.RemoteTechWS;
using prirorel.ServerBLObjects;

namespace prirorel.RemoteTechWS
{
    public class CompleteInfo
    {
        public string Mode { get; set; }
        public string SignatureImage { get; set; }
        public string SignatureName { get; set; }
        public DateTime SignatureTime { get; set; }
        public System.Collections.Generic.List<string> AddressesToEmail { get; set; }
        public int IncompleteCodeID { get; set; }
        public string IncompleteRemarks { get; set; }
        public System.Collections.Generic.List<CallMaterialInfo> IncompleteMaterials;
        public System.Collections.Generic.List<string> ErrorsToSkip { get; set; }
    }

	/// <summary>
	/// Has no code of its own and only inherits the no-cache headers from NoCachePage.
	/// </summary>
	public class loader : NoCachePage
	{
        protected WebControls.Controls.pTitlebar PTitlebar1;
	}
}
