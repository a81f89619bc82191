// Stand-in for Microsoft.AspNet.Web.Optimization (not served here), which cannot be had here.
// Only the members that RemoteTech calls.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace System.Web.Optimization
{
    public interface IBundleTransform { }
    public class JsMinify : IBundleTransform { }
    public class CssMinify : IBundleTransform { }
    public class Bundle
    {
        public Bundle(string virtualPath) { }
        public string ConcatenationToken { get; set; }
        public IList<IBundleTransform> Transforms { get; } = new List<IBundleTransform>();
        public virtual Bundle Include(params string[] virtualPaths) => this;
        public virtual Bundle IncludeDirectory(string directoryVirtualPath, string searchPattern) => this;
        public virtual Bundle IncludeDirectory(string directoryVirtualPath, string searchPattern, bool searchSubdirectories) => this;
    }
    public class ScriptBundle : Bundle { public ScriptBundle(string virtualPath) : base(virtualPath) { } }
    public class IgnoreList { public void Ignore(string pattern) { } }
    public class BundleCollection { public IgnoreList IgnoreList { get; } = new IgnoreList(); public void Add(Bundle bundle) { } }
    public static class BundleTable { public static bool EnableOptimizations { get; set; } public static BundleCollection Bundles { get; } = new BundleCollection(); }
}
