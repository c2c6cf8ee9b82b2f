// Stand-in for UnityEngine.WWW (obsolete web request): there is no network, so a request is done at once
// with an error and no content; a file:// URL reads the local file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        public WWW(string url)
        {
            this.url = url;
            if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                string path = Uri.UnescapeDataString(url.Substring(7));
                try { bytes = File.ReadAllBytes(path); }
                catch (Exception) { error = "Cannot read file: " + path; }
            }
            else
            {
                error = "Cannot resolve destination host";
            }
        }

        public string url { get; }
        public bool isDone => true;
        public string error { get; }
        public byte[] bytes { get; } = new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
        public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();
        public override bool keepWaiting => false;

        // The stand-in does not decode images: the texture is left as it is.
        public void LoadImageIntoTexture(Texture2D texture) { }

        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);

        public void Dispose() { }
    }
}
