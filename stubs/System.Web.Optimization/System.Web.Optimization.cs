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
        public Bundle(string virtualPath) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public string ConcatenationToken { get; set; }
        public IList<IBundleTransform> Transforms { get; } = new List<IBundleTransform>();
        public virtual Bundle Include(params string[] virtualPaths) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public virtual Bundle IncludeDirectory(string directoryVirtualPath, string searchPattern) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
        public virtual Bundle IncludeDirectory(string directoryVirtualPath, string searchPattern, bool searchSubdirectories) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
    }
    public class ScriptBundle : Bundle { public ScriptBundle(string virtualPath) : base(virtualPath) { } }
    public class IgnoreList { public void Ignore(string pattern) { } }
    public class BundleCollection { public IgnoreList IgnoreList { get; } public void Add(Bundle bundle) { } }
    public static class BundleTable { public static bool EnableOptimizations { get; set; } }
}
