// Stand-in for the ERP version check ApplicationCompliance, which cannot be had here.
// Only the members that RemoteTech calls.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace ApplicationCompliance
{
    public class ApplicationVersionCheck
    {
        public enum AppNames { RemoteTechServer }
        public string GetConnectionString(string server, string database, string user, string password, string appName) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public CompatibilityResult CheckCompatibility(AppNames app, Version version, string connectionString) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
    }
    public class CompatibilityResult { public bool IsCompatible { get; } }   // real type name unknown
}
