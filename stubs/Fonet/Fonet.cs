// Stand-in for the FO.NET XSL-FO renderer (a renderer: plain stand-in), which cannot be had here.
// Only the members that RemoteTech calls.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace Fonet
{
    public delegate byte[] FonetImageHandler(string url);   // real delegate name unknown
    public class FonetDriver
    {
        public bool CloseOnExit { get; set; }
        public FonetImageHandler ImageHandler { get; set; }
        public void Render(TextReader foInput, Stream output) => throw new NotImplementedException("filled by the issue \"Data layer and outside libraries\"");
    }
}
