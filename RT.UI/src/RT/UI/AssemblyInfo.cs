using System;
using System.Reflection;

namespace RT.UI {
    public static class AssemblyInfo {
        /// <summary>
        /// Keep this string in step with the AssemblyVersion constants below. The component
        /// properties read from this parsed Version.
        /// </summary>
        public static readonly Version _version = new Version("23.0.6.854");
        public static int AssemblyVersion_Major { get { return _version.Major; } }
        public static int AssemblyVersion_Minor { get { return _version.Minor; } }
        public static int AssemblyVersion_Build { get { return _version.Build; } }
        public static int AssemblyVersion_Revision { get { return _version.Revision; } }

        public const string Title = "RT.UI";
        public const string Configuration = "Release";
        public const string Product = "RemoteTech";
        public const string ProductAbbreviation = "RT";
        public const string Company = "PriviLix Software Solutions, Inc.";
        public const string Copyright = "Copyright © 2005-2023 " + Company;
        public const int CopyrightYear_Begin = 2005;
        public const int CopyrightYear_End = 2023;
        /// <summary>
        /// These constants are held as literals, so a version bump has to update _version and all
        /// three strings together.
        /// </summary>
        public const string AssemblyVersion = "23.0.6.854";
        public const string AssemblyFileVersion = "23.0.6.854";
        public const string AssemblyInformationalVersion = "23.0.6.854";
        public const bool AssemblyComVisible = false;
        public const string AssemblyGuid = "114755AF-A460-4776-BC5A-3065CDC1BB73";
    }
}
