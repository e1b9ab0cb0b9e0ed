// Stand-in for Unity engine web requests (UnityEngine.WWW): no network; the id.net hosts are answered by IdnetServer.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Answers are computed at construction, but isDone waits until Engine.frame passes the
    /// creation frame.
    /// </summary>
    public class WWW
    {
        readonly int createdFrame;

        public string text { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return Engine.frame > createdFrame; } }

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            createdFrame = Engine.frame;
            Uri uri;
            string host = Uri.TryCreate(url, UriKind.Absolute, out uri) ? uri.Host : "";
            if (host == "www.id.net" || host == "t.id.net")
            {
                string err;
                text = IdnetServer.Answer(url, postData, out err) ?? "";
                error = err;
            }
            else
            {
                text = "";
                error = "Cannot resolve destination host";
            }
        }
    }
}
