// Stand-in for UnityEngine.WWW: a finished request with its error text and response headers.
using System.Collections.Generic;

namespace UnityEngine
{
    public class WWW
    {
        public bool isDone { get; set; }
        public string error { get; set; }
        public Dictionary<string, string> responseHeaders { get; set; }
    }
}
