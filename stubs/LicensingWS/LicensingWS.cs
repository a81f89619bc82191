// Stand-in for the licensing web service client (a licence server: always refuses), which cannot be had here.
// Only the members that RemoteTech calls.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace RT.LM.LicensingWS   // normally generated from the WSDL (SoapHttpClientProtocol)
{
    public class AuthInfo { public string CustomerNumber, ProductKey, ServerName, Version; public DateTime CoSystemDate; }
    public class LicensingWS
    {
        public string Url { get; set; }
        public string queryTAServerInfo(AuthInfo auth, string s) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public string AcquireLicense(AuthInfo auth, string licenseKey, string s) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public string ActivateServer(AuthInfo auth, string s) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public string DeactivateServer(AuthInfo auth, string s) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public void SendMessage(AuthInfo auth, int messageType, string message, string s) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
    }
}
