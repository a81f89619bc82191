using System;
using System.Configuration;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Security.Permissions;

[assembly: AssemblyVersion(prirorel.RemoteTechObj.AssemblyInfo.AssemblyVersion)]
[assembly: AssemblyFileVersion(prirorel.RemoteTechObj.AssemblyInfo.AssemblyFileVersion)]

namespace prirorel.RemoteTechObj
{
    public static class AssemblyInfo
    {
        public const int CopyrightYear_Begin = 2005;
        public const int CopyrightYear_End = 2023;
        public const string AssemblyGuid = "35CD16B0-3FB6-406F-9506-28CBDB5006EC";
        public const string AssemblyVersion = "23.0.6.854";
        public const string AssemblyFileVersion = "23.0.6.854";
        public const string AssemblyInformationalVersion = "23.0.6.854";
        public const string Configuration = "Release";
        public const string Company = "BraraTor, Inc.";
        public const string Product = "RemoteTech";
        public const string ProductAbbreviation = "RT";
        public const string Title = "RT.Core";
        public const string Copyright = CopyrightYear_Begin == CopyrightYear_End
            ? "Copyright © 2005-2023 BraraTor, Inc."
            : "Copyright © 2005-2023 BraraTor, Inc.";
        public const bool AssemblyComVisible = false;
        public static readonly Version _version = new Version(AssemblyVersion);
        public static int AssemblyVersion_Major {
            get { return _version.Major; }
        }
        public static int AssemblyVersion_Minor {
            get { return _version.Minor; }
        }
        public static int AssemblyVersion_Build {
            get { return _version.Build; }
        }
        public static int AssemblyVersion_Revision {
            get { return _version.Revision; }
        }
    }
}
