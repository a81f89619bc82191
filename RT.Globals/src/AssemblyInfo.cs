using System;

namespace Globals
{
    /// <summary>
    /// Contains application version information.
    /// </summary>
    public static class AssemblyInfo
    {
        public const string Title							= "RT.Globals";
        public const string Configuration					= "Release"		   ;
        public const string Product							= "RemoteTech"	   ;
		public const string ProductAbbreviation				= "RT"			   ;
		public const string Company							= "PriviLix Software Solutions, Inc."  ;
		public const string Copyright						= "Copyright © 2005-2023 PriviLix Software Solutions, Inc.";
		public const int    CopyrightYear_Begin				= 2005;
		public const int    CopyrightYear_End					= 2023;
		public const string AssemblyVersion					= "23.0.6.854"	;
		public const string AssemblyFileVersion				= "23.0.6.854"	;
		public const string AssemblyInformationalVersion	= "23.0.6.854"	;
		public const bool   AssemblyComVisible				= false			;
        public const string AssemblyGuid					= "177959FC-4AAA-4A3C-81E7-DB6620D5683D";
        public static int	AssemblyVersion_Major			=> _version.Major   ;
        public static int	AssemblyVersion_Minor			=> _version.Minor   ;
        public static int	AssemblyVersion_Build			=> _version.Build   ;
        public static int	AssemblyVersion_Revision		=> _version.Revision;
		public static readonly System.Version _version = new System.Version(AssemblyVersion);
    }
}
