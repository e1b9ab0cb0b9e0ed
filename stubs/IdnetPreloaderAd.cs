// Stand-in for the id.net preloader ad component: no ad service here, so it shows nothing.
using UnityEngine;

public class IdnetPreloaderAd : MonoBehaviour
{
    public void Initialize(MonoBehaviour idnet)
    {
    }
}
