// Stand-in for the Android host (not the real API): Java.Net.URL, a real HTTP GET.
using System.IO;
using System.Net.Http;

namespace Java.Net
{
    public class URL : Lang.Object
    {
        private static readonly HttpClient sClient = new HttpClient();
        private readonly string mSpec;

        public URL(string spec)
        {
            mSpec = spec;
        }

        /// <summary>The body of a GET of the URL; fails (HttpRequestException) without network or on an error status.</summary>
        public Stream OpenStream()
        {
            var response = sClient.GetAsync(mSpec).GetAwaiter().GetResult();
            response.EnsureSuccessStatusCode();
            return response.Content.ReadAsStream();
        }

        public override string ToString() => mSpec;
    }
}
