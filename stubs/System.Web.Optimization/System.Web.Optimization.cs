// Stand-in for Microsoft.AspNet.Web.Optimization (not served here): a small replacement with the
// members BundleConfig uses and BundleTable.Bundles. Bundles record what they include; nothing is
// minified or served by it.
using System;
using System.Collections.Generic;

namespace System.Web.Optimization
{
    public interface IBundleTransform { }
    public class JsMinify : IBundleTransform { }
    public class CssMinify : IBundleTransform { }

    public class Bundle
    {
        readonly List<string> includes = new List<string>();

        public Bundle(string virtualPath) { Path = virtualPath; }

        public string Path { get; }
        public string ConcatenationToken { get; set; }
        public IList<IBundleTransform> Transforms { get; } = new List<IBundleTransform>();

        /// <summary>Adds files; a file already in the bundle is not added again.</summary>
        public virtual Bundle Include(params string[] virtualPaths)
        {
            foreach (string path in virtualPaths)
                if (!includes.Contains(path)) includes.Add(path);
            return this;
        }

        public virtual Bundle IncludeDirectory(string directoryVirtualPath, string searchPattern) => IncludeDirectory(directoryVirtualPath, searchPattern, false);

        /// <summary>Adds the files of a directory that match the pattern (and those of its subdirectories).</summary>
        public virtual Bundle IncludeDirectory(string directoryVirtualPath, string searchPattern, bool searchSubdirectories)
        {
            string spec = directoryVirtualPath.TrimEnd('/') + "/" + (searchSubdirectories ? "**/" : "") + searchPattern;
            if (!includes.Contains(spec)) includes.Add(spec);
            return this;
        }
    }

    public class ScriptBundle : Bundle { public ScriptBundle(string virtualPath) : base(virtualPath) { } }

    /// <summary>File name patterns ("*.specs.js") left out of every bundle.</summary>
    public class IgnoreList
    {
        readonly List<string> patterns = new List<string>();
        public void Ignore(string pattern) { if (!patterns.Contains(pattern)) patterns.Add(pattern); }
    }

    public class BundleCollection : List<Bundle>
    {
        public IgnoreList IgnoreList { get; } = new IgnoreList();
    }

    public static class BundleTable
    {
        public static BundleCollection Bundles { get; } = new BundleCollection();
        public static bool EnableOptimizations { get; set; }
    }
}
