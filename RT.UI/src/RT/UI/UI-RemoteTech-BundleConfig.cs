using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.Optimization;

namespace RT.UI
{
    /// <summary>
    /// Represents an item to be bundled, which can either be a file path or a directory path. The path in this object 
    /// must be relative to the "Bundle Root" supplied to the Bundle Constructor subclass
    /// </summary>
    public class RtBundleItem
    {
        public string Path { get; set; }
        public bool IsDirectory { get; set; }
        public string SearchPattern { get; set; }
        public bool SearchSubdirectories { get; set; }
    }

    public class RtScriptBundle : RtBundle
    {
        public RtScriptBundle(String virtualPath, String bundleRoot)
            : base(virtualPath, bundleRoot, ".js")
        {
            // A prebuilt minified file is served as is, so no separator or minifier is added on
            // top of it.
            if (TransformedFileExists)
                return;

            // separate all js files by a semicolon
            // so they don't mingle together in a bad way
            // this is a minor thing that can cause a lot of trouble
            // and probably should be standard with Microsoft but isn't.
            // uses windows default newline token by default
            ConcatenationToken = ";" + Environment.NewLine;
            // Minification runs only when the bundle is built from its source files.
            Transforms.Add(new JsMinify());
        }
    }

    public class RtStyleBundle : RtBundle
    {
        public RtStyleBundle(String virtualPath, String bundleRoot)
            : base(virtualPath, bundleRoot, ".css")
        {
            if (TransformedFileExists)
                return;

            Transforms.Add(new CssMinify());
        }
    }

    public class RtBundle : Bundle
    {
        private readonly List<RtBundleItem> _bundleItems = new List<RtBundleItem>();

        public RtBundle(string virtualPath, String bundleRoot, String transformedFileExtension) : base(virtualPath)
        {
            VirtualPath = virtualPath;
            BundleRoot = bundleRoot;
            TransformedFileExtension = transformedFileExtension;

            Initialize();
        }

        private void Initialize()
        {
            // Default separator; script bundles replace it with a semicolon and newline.
            ConcatenationToken = Environment.NewLine;

            // Appends a trailing slash so included paths can be matched and stripped by prefix.
            if (!String.IsNullOrWhiteSpace(BundleRoot) && !BundleRoot.EndsWith("/"))
                BundleRoot += "/";

            // Checks for a prebuilt file under the application's base directory, e.g. bundle
            // "~/bundles/vendor" with ".js" is looked for at minified\vendor.js.
            if (!File.Exists(AppDomain.CurrentDomain.BaseDirectory + TransformedFilePath))
            {
                TransformedFileExists = false;
                return;
            }

            TransformedFileExists = true;
            // With a prebuilt file the bundle holds only that file; the Include methods then
            // record items without adding sources.
            base.Include(TransformedFile);
        }

        protected bool TransformedFileExists = false;

        public string TransformedFileLocation = "~/minified/";

        public String VirtualPath { get; private set; }

        /// <summary>
        /// Text after the last slash, e.g. "vendor" for "~/bundles/vendor".
        /// </summary>
        public String BundleName { get { return VirtualPath.Substring(VirtualPath.LastIndexOf("/") + 1); } }

        public String BundleRoot { get; private set; }

        public String RootPath { get { return BundleRoot.Replace("~/", "").Replace("/", "\\"); } }

        public String TransformedFileLocationPath { get { return TransformedFileLocation.Replace("~/", "").Replace("/", "\\"); } }

        public String TransformedFileExtension { get; private set; }

        public String TransformedFile { get { return TransformedFileLocation + BundleName + TransformedFileExtension; } }

        public String TransformedFilePath { get { return TransformedFile.Replace("~/", "").Replace("/", "\\"); } }
        /// <summary>
        /// This property contains the list of bundle items that are going to be packaged
        /// inside this bundle.
        /// </summary>
        public List<RtBundleItem> BundleItems { get { return _bundleItems; } }
        /// <summary>
        /// Determines if the Virtual Path specified is a valid path "under" the specified Root Path.
        /// 
        /// Once the path is determined to be valid, it will add the RtBundleItem to the BundleItems
        /// collection for future item tracking
        /// </summary>
        private void ValidateAndCaptureVirtualPath(string virtualPath,
                                                          bool isDirectory = false,
                                                          string searchPattern = "",
                                                          bool searchSubdirectories = false)
        {
            // Directory paths get a trailing slash so they are stored and compared in the same
            // form as the root.
            if (isDirectory & !virtualPath.EndsWith("/"))
                virtualPath += "/";

            // Every item must lie under BundleRoot so its recorded path is relative to the root;
            // with an empty root every path passes.
            if (!virtualPath.StartsWith(BundleRoot)) 
                throw new ArgumentException("Path  \"" + virtualPath + "\" must be contained under bundle root \"" + BundleRoot + "\"", "virtualPath");

            // Replace removes every occurrence of the root text, not only the leading one.
            if (!String.IsNullOrWhiteSpace(BundleRoot))
                virtualPath = virtualPath.Replace(BundleRoot, "");

            _bundleItems.Add(new RtBundleItem
            {
                Path = virtualPath.Replace("/", "\\"),
                IsDirectory = isDirectory,
                SearchPattern = (isDirectory) ? searchPattern : "",
                SearchSubdirectories = (isDirectory && searchSubdirectories)
            });

            return;
        }
        /// <summary>
        /// Add the files to the bundle while keeping track of the files as they are bundled
        /// </summary>
        public RtBundle Include(params string[] virtualPaths)
        {
            foreach (var virtualPath in virtualPaths)
                ValidateAndCaptureVirtualPath(virtualPath);

            // Items are always recorded, but source files are added only when no prebuilt file is
            // being served.
            if(!TransformedFileExists)
                base.Include(virtualPaths);

            return this;
        }
        /// <summary>
        /// Include every file in the supplied directory, located UNDER the specified Virtual Path.
        /// 
        /// The search pattern indicates the type of file(s) to search for (i.e. enter "*.js" to
        /// bundle every javascript file in the directory, or "b*.*" to bundle every file in the 
        /// directory that begins with the letter 'b'
        /// 
        /// The search subdirectories flag indicates whether or not to search subdirectories in the
        /// directory specified.  If set to "true", all files that match the search pattern in files
        /// UNDER the specified directory will be included in the bundle.
        /// </summary>
        public RtBundle IncludeDirectory(string directoryVirtualPath, string searchPattern)
        {
            return IncludeDirectory(directoryVirtualPath, searchPattern, false);
        }
        /// <summary>
        /// Include every file in the supplied directory, located UNDER the specified Virtual Path.
        /// 
        /// The search pattern indicates the type of file(s) to search for (i.e. enter "*.js" to
        /// bundle every javascript file in the directory, or "b*.*" to bundle every file in the 
        /// directory that begins with the letter 'b'
        /// 
        /// The search subdirectories flag indicates whether or not to search subdirectories in the
        /// directory specified.  If set to "true", all files that match the search pattern in files
        /// UNDER the specified directory will be included in the bundle.
        /// </summary>
        public RtBundle IncludeDirectory(string directoryVirtualPath, string searchPattern, bool searchSubdirectories)
        {
            ValidateAndCaptureVirtualPath(directoryVirtualPath, true, searchPattern, searchSubdirectories);

            if(!TransformedFileExists)
                base.IncludeDirectory(directoryVirtualPath, searchPattern, searchSubdirectories);

            return this;
        }
    }
}
