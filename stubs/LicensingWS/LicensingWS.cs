// Stand-in for the licensing web service client (a licence server: always refuses), which cannot be had here.
// Only the members that RemoteTech calls. No licence can be issued here: every call fails the way a
// SOAP fault from the server would, and LicenseManager turns that into its own messages.
using System;
using System.Web.Services.Protocols;

namespace RT.LM.LicensingWS   // normally generated from the WSDL (SoapHttpClientProtocol)
{
    public class AuthInfo { public string CustomerNumber, ProductKey, ServerName, Version; public DateTime CoSystemDate; }

    public class LicensingWS
    {
        public string Url { get; set; }

        SoapException Refused() =>
            new SoapException("The licence server refused the request: no licence can be issued.", SoapException.ServerFaultCode, Url ?? "");

        public string queryTAServerInfo(AuthInfo auth, string s) => throw Refused();
        public string AcquireLicense(AuthInfo auth, string licenseKey, string s) => throw Refused();
        public string ActivateServer(AuthInfo auth, string s) => throw Refused();
        public string DeactivateServer(AuthInfo auth, string s) => throw Refused();
        public void SendMessage(AuthInfo auth, int messageType, string message, string s) => throw Refused();
    }
}
