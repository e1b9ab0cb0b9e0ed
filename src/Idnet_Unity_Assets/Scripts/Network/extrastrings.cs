using UnityEngine;

namespace extrastrings
{
    /// <summary>
    /// Opens links in a new browser tab through the page.
    /// </summary>
    public class extrastringsclass
    {
        public static void newtab_webplayer(string message, string url)
        {
            Debug.Log("IDNET(extrastrings.cs) opening " + message + ": " + url);
            newtab_webgl(url);
        }

        public static void newtab_webgl(string url)
        {
            // Backslashes are doubled before quotes are escaped; the other order would also double
            // the backslash added before each quote.
            Application.ExternalEval("window.open('" + url.Replace("\\", "\\\\").Replace("'", "\\'") + "','_blank');");
        }
    }
}
