// Stand-in for UnityEngine.WWW: a finished request with its error text and response headers.
using System.Collections.Generic;

namespace UnityEngine
{
    public class WWW
    {
        public WWW(string url) { this.url = url; }

        public string url { get; private set; }
        public bool isDone { get; set; }
        public string error { get; set; }
        public string text { get; set; }
        public Dictionary<string, string> responseHeaders { get; set; }
    }
}
