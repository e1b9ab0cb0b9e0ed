using UnityEngine;
using extrastrings;

/// <summary>
/// The Y8 logo, id.net logo and more-games links, in the same tab or a new one.
/// The Y8 logo does nothing on a sponsor's site (Idnet.I.IsLogoClickable is false).
/// </summary>
public class BrandingScript : MonoBehaviour
{
    public const string Y8Url = "http://www.y8.com/";
    public const string IdnetUrl = "https://www.id.net/";
    public const string MoreGamesUrl = "http://www.y8.com/";

    public static void ClickedLogo()
    {
        if (Idnet.I.IsLogoClickable)
        {
            Application.OpenURL(Y8Url);
        }
    }

    public static void ClickedLogo_NewTab()
    {
        if (Idnet.I.IsLogoClickable)
        {
            extrastringsclass.newtab_webgl(Y8Url);
        }
    }

    public static void IdnetLink()
    {
        Application.OpenURL(IdnetUrl);
    }

    public static void IdnetLink_NewTab()
    {
        extrastringsclass.newtab_webgl(IdnetUrl);
    }

    public static void ClickedMoreGames()
    {
        Application.OpenURL(MoreGamesUrl);
    }

    public static void ClickedMoreGames_NewTab()
    {
        extrastringsclass.newtab_webgl(MoreGamesUrl);
    }
}
