namespace prirorel.ServerBLObjects
{
    using System;

    public static class AssemblyInfo
    {
        public const string Title = "RT.Services";
        public const string Configuration = "Release";
        public const string Product = "RemoteTech";
        public const string ProductAbbreviation = "RT";
        public const string Company = "BraraTor, Inc.";
        public const string Copyright = "Copyright © 2005-2023 BraraTor, Inc.";
        public const int CopyrightYear_Begin = 2005;
        public const int CopyrightYear_End = 2023;
        public static int AssemblyVersion_Major
        {
            get { return _version.Major; }
        }

        public static int AssemblyVersion_Minor
        {
            get { return _version.Minor; }
        }

        public static int AssemblyVersion_Build
        {
            get { return _version.Build; }
        }

        public static int AssemblyVersion_Revision
        {
            get { return _version.Revision; }
        }

        public const string AssemblyVersion = "23.0.6.854";
        public const string AssemblyFileVersion = "23.0.6.854";
        public const string AssemblyInformationalVersion = "23.0.6.854";
        public static readonly Version _version = new Version(AssemblyVersion);
        public const bool AssemblyComVisible = false;
        public const string AssemblyGuid = "192E843A-1BE1-49B1-BD2D-2F4911500D8E";
    }
}
