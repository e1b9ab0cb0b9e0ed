/*
 * Fades the Image: alpha follows hitEffectTime, which falls by one per scaled second. A value of
 * 0.5 clears in half a second, and the object then turns off.
 */
using UnityEngine;
using UnityEngine.UI;

public class Blood_canvas : MonoBehaviour
{
    public float hitEffectTime;

    void Start()
    {

    }
    void Update()
    {
        if(hitEffectTime >= 0)
        {
            hitEffectTime -= 1f * Time.deltaTime;
            GetComponent<Image>().color = new Color(1, 1, 1, hitEffectTime);
        }

        if(hitEffectTime < 0)
        {
            gameObject.SetActive(false);
        }
    }
}
