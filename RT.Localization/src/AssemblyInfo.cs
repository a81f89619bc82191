using System.Reflection;

namespace RT.Localization
{
    public static class AssemblyInfo
    {
        public const string Title = "RT.Localization";
		public const string Configuration = "Release";
        public const string Product              = "RemoteTech";
        public const string ProductAbbreviation  = "RT";
        public const string Company              = "Example Software Company";
        public const string Copyright            = "Copyright © 2005-2023 Example Software Company";
        public const int    CopyrightYear_Begin  = 2005;
		public const int    CopyrightYear_End    = 2023;

        public const string AssemblyVersion             = "23.0.6.854";
        public const string AssemblyFileVersion         = "23.0.6.854";
        public const string AssemblyInformationalVersion = "23.0.6.854";

        public const bool AssemblyComVisible = false;
        public const string AssemblyGuid = "FEAFA00E-3CA4-4056-9500-B2237BA2F7E6";

        public static int AssemblyVersion_Major
		{
			get
			{
				return _version.Major;
			}
		}
		public static int AssemblyVersion_Minor
		{
			get
			{
				return _version.Minor;
			}
		}

		public static int AssemblyVersion_Build
		{
			get
			{
				return _version.Build;
			}
		}

		public static int AssemblyVersion_Revision
		{
			get
			{
				return _version.Revision;
			}
		}
		public static readonly System.Version _version = new System.Version(AssemblyVersion);
	}
	public class RtAdminResourceManager : System.Resources.ResourceManager
	{
		public RtAdminResourceManager(string baseName, System.Reflection.Assembly assembly)
			: base(baseName, assembly)
		{

		}

		public override string GetString(string name, System.Globalization.CultureInfo culture)
		{
            System.Globalization.CultureInfo ci = null;
			if (System.Web.HttpContext.Current != null && System.Web.HttpContext.Current.Session != null)
			{
				ci = System.Web.HttpContext.Current.Session["UserCulture"] as System.Globalization.CultureInfo;
			}
			if (ci == null)
			{
				ci = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
			}

			return base.GetString(name, ci) ?? Strings.ResourceManager.GetString(name, ci);
		}
	}

	public class RtResourceManager : System.Resources.ResourceManager
	{
		public RtResourceManager(string baseName, System.Reflection.Assembly assembly)
			: base(baseName, assembly)
		{
			
		}

		public override string GetString(string name, System.Globalization.CultureInfo culture)
        {
			System.Globalization.CultureInfo ci = null;
			if (System.Web.HttpContext.Current != null && System.Web.HttpContext.Current.Session != null)
			{
				ci = System.Web.HttpContext.Current.Session["UserCulture"] as System.Globalization.CultureInfo;
			}
			if (ci == null)
			{
				ci = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
			}

			return base.GetString(name, ci) ?? name;
		}
	}
}
