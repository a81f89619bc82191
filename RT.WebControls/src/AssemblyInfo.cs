using System;
using System.Reflection;

namespace WebControls
{
	/// <summary>
	/// Contains version and attribute information for the assembly.
	/// </summary>
	public static class AssemblyInfo
	{
		// main assembly information
		public const string Title = "RT.WebControls";

		public const string Configuration = "Release";

		public const string Product = "RemoteTech";
		public const string ProductAbbreviation = "RT";

		// copyright and company information
		public const string Company = "Contoso Corporation";
		public const string Copyright = "Copyright © 2005-2023 Contoso Corporation";
		public const int CopyrightYear_Begin = 2005;
		public const int CopyrightYear_End = 2023;

		// version information
		public const string AssemblyVersion = "23.0.6.854";
		public const string AssemblyFileVersion = "23.0.6.854";
		public const string AssemblyInformationalVersion = "23.0.6.854";

		// Automatically accessing ".Major/.Minor/.Build/.Revision" - including "string" conversion
		public static int AssemblyVersion_Major { get { return _version.Major; } }
		public static int AssemblyVersion_Minor { get { return _version.Minor; } }
		public static int AssemblyVersion_Build { get { return _version.Build; } }
		public static int AssemblyVersion_Revision { get { return _version.Revision; } }
		public static readonly Version _version = new Version(AssemblyVersion);

		// other assembly information
		public const bool AssemblyComVisible = false;
		public const string AssemblyGuid = "22335D5E-EC01-460F-BA1B-9E4664ECE074";
	}
}
