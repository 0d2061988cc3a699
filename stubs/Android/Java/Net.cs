// Stand-in for the Android host (not the real API): Java.Net.URL, on a host that reaches no outside host.
using System.IO;
using System.Collections.Generic;

namespace Java.Net
{
    public class URL : Lang.Object
    {
        /// <summary>The URLs opened so far, in order.</summary>
        public static readonly List<string> Opened = new List<string>();
        private readonly string mSpec;

        public URL(string spec)
        {
            mSpec = spec;
        }

        /// <summary>Kept in Opened; the host reaches no outside host (no socket is opened), so the open fails.</summary>
        public Stream OpenStream()
        {
            lock (Opened) Opened.Add(mSpec);
            throw new IO.IOException("Unable to resolve host " + new System.Uri(mSpec).Host);
        }

        public override string ToString() => mSpec;
    }
}
