/*
 * Escape or P toggles pause by freezing Time.timeScale, freeing the cursor and showing the first
 * child as a menu; F toggles full screen and M lists achievements.
 */
using UnityEngine;

public class Pause : MonoBehaviour
{
    public bool pause;

    float time_scale;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.P))
        {
            pause = !pause;
            if (pause)
            {
                // The old scale is saved so that unpausing restores it rather than forcing 1.
                time_scale = Time.timeScale;
                Time.timeScale = 0;
                Cursor.visible = true;
                Cursor.lockState = CursorLockMode.None;
            }
            else
            {
                Time.timeScale = time_scale;
                Cursor.visible = false;
                Cursor.lockState = CursorLockMode.Locked;
            }
            if (transform.childCount > 0)
            {
                transform.GetChild(0).gameObject.SetActive(pause);
            }
        }
        if (Input.GetKeyDown(KeyCode.F))
        {
            Screen.fullScreen = !Screen.fullScreen;
        }
        if (Input.GetKeyDown(KeyCode.M))
        {
            GameObject.Find("Dont_destroy").GetComponent<Dont_destroy>().Achievements();
        }
    }
}
