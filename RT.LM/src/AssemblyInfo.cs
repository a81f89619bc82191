using System;

namespace RT.LM
{
    /// <summary>
    /// Constant information about this assembly.
    /// </summary>
    public static class AssemblyInfo
    {
        public const string Title = "RT.LM";
        public const string Configuration = "Release";
        public const string Product = "RemoteTech";
        public const string ProductAbbreviation = "RT";
        public const string Company = "PriviLix Software Solutions, Inc.";
        public const string Copyright = "Copyright © 2005-2023 PriviLix Software Solutions, Inc.";

        public const int CopyrightYear_Begin = 2005;
        public const int CopyrightYear_End = 2023;

        public const string AssemblyVersion = "23.0.6.854";
        public const string AssemblyFileVersion = "23.0.6.854";
        public const string AssemblyInformationalVersion = "23.0.6.854";

        public const bool AssemblyComVisible = false;

        public const string AssemblyGuid = "FBD6817B-D01C-4904-9BCF-70CEB0C9B310";

        public static int AssemblyVersion_Major { get { return _version.Major; } }
        public static int AssemblyVersion_Minor { get { return _version.Minor; } }
        public static int AssemblyVersion_Build { get { return _version.Build; } }
        public static int AssemblyVersion_Revision { get { return _version.Revision; } }

        public static readonly Version _version = new Version(23, 0, 6, 854);
    }
}
