using Globals;
using RT.UI;
using System.Web.Optimization;

namespace RT.UI
{
    public class NeededRight
    {
        public Constants.RTFeatures RtFeature { get; set; }
        public string Right { get; set; }
        public string ExpectedValue { get; set; }
        public string ActualValue { get; set; }
        public string ErrorDescription { get; set; }
    }

    public class BundleConfig
    {
        /// <summary>
        /// Add defined filters that should be ignored by the bundling engine
        /// so they will not be included inside the resulting bundle file
        /// when the bundles are created / minified
        /// </summary>
        public static void ConfigureIgnoreList(IgnoreList ignoreList)
        {
            // Spec files matching *.specs.js are kept out of every bundle.
            ignoreList.Ignore("*.specs.js");
        }

        public static void RegisterBundles(BundleCollection bundles)
        {
            ConfigureIgnoreList(bundles.IgnoreList);

            // Explicit files are listed before the directory scans so they come first; Web
            // Optimization drops files already included, so the later scans add only the remaining
            // scripts.
            bundles.Add(new RtScriptBundle("~/bundles/vendor", "~/angular-app/vendor")
                        .Include("~/angular-app/vendor/angular-1.2.16/angular.js")
                        .Include("~/angular-app/vendor/qcode-decoder-min.js")
                        .IncludeDirectory("~/angular-app/vendor/angular-1.2.16", "*.js")
                        .IncludeDirectory("~/angular-app/vendor", "*.js"));

            // The module definitions sit in their own bundle so they can be loaded before the app
            // bundle.
            bundles.Add(new RtScriptBundle("~/bundles/rtapp-preinit", "~/angular-app/")
                        .Include("~/angular-app/moduleDefinitions.js"));

            bundles.Add(new RtScriptBundle("~/bundles/remotetech", "~/angular-app")
                            .IncludeDirectory("~/angular-app/app-providers", "*.js", true)
                            .IncludeDirectory("~/angular-app/app-services", "*.js", true)
                            .IncludeDirectory("~/angular-app/calldetails", "*.js", true)
                            .IncludeDirectory("~/angular-app/data", "*.js", true)
                            .IncludeDirectory("~/angular-app/directives", "*.js", true)
                            .IncludeDirectory("~/angular-app/filters", "*.js", true)
                            .IncludeDirectory("~/angular-app/modaleditors", "*.js", true)
                            .IncludeDirectory("~/angular-app/modallookups", "*.js", true)
                            .IncludeDirectory("~/angular-app/tools", "*.js", true)
                            .Include("~/angular-app/rtApp.js"));
                            // Leaving "*Resource.js" OFF this list 
                            // because those resources apparently must be loaded AFTER all the providers/services
                            // have been loaded and created.  There appears to be additional logic in this area
                            // that prevents it from being added into its own individual bundle 
                            // if it was to be added, the "*Resource.js" bundle would have to be loaded AFTER all the other app bundles
                            // which doesn't buy us much

            bundles.Add(new RtStyleBundle("~/Content/styles", "~/Content")
                        .IncludeDirectory("~/Content/", "*.css", true));

            // Uses the stock ScriptBundle, so it has no BundleRoot check and no prebuilt file
            // lookup.
            bundles.Add(new ScriptBundle("~/bundles/tests")
                        .Include("~/angular-app/vendor/angular/angular-mocks.js"));

            // Forces bundling and minification even when compilation debug is on.
            BundleTable.EnableOptimizations = true;
        }
    }
}
