/*
 * In Start, applies the sound flag from the Dont_destroy object to the global
 * AudioListener.volume. Outside the Menu scene the volume becomes 1 or 0; in Menu it is only muted
 * when the flag is off.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Chek_sound : MonoBehaviour {

    GameObject dont_go;
    GameObject obj_listed;
    GameObject main_camera;
    void Start()
    {
        dont_go = GameObject.Find("Dont_destroy");
        if (SceneManager.GetActiveScene().name != "Menu")
        {
            obj_listed = GameObject.Find("FirstPersonCharacter");
        }
        if (SceneManager.GetActiveScene().name == "Menu")
        {
            main_camera = GameObject.Find("Main Camera");

            // With sound on, the Menu scene leaves the current volume as it is.
            if (!dont_go.GetComponent<Dont_destroy>().sound)
            {
                AudioListener.volume = 0;
            }
        }
        if(SceneManager.GetActiveScene().name != "Menu")
        {
            if(dont_go.GetComponent<Dont_destroy>().sound)
            {
                AudioListener.volume = 1;
            }
            else if (!dont_go.GetComponent<Dont_destroy>().sound)
            {
                AudioListener.volume = 0;
            }
        }
    }
}
