/*
 * Level exit door. When the object named "Player" enters its trigger, a closed door only plays its
 * sound. An open door advances the persistent level counter on the Dont_destroy object and loads
 * the "Preloader" scene. s_event1 opens the door by clearing closed.
 */
using UnityEngine;

public class Door_zad3 : MonoBehaviour
{
    public AudioSource aud_sourse;

    public bool closed;

    public byte this_level;

    GameObject go_dont_destroy;
    void Start()
    {
        go_dont_destroy = GameObject.Find("Dont_destroy");
    }
    void Update()
    {

    }
    void OnTriggerEnter(Collider other)
    {
        if(other.name == "Player")
        {
            if (closed)
            {
                aud_sourse.Play();
            }
            if (!closed)
            {
                // Maps 1→2, 2→3 and 3→4; any other value leaves level unchanged, but the scene
                // still loads.
                if(this_level == 1)
                {
                    go_dont_destroy.GetComponent<Dont_destroy>().level = 2;
                }
                if(this_level == 2)
                {
                    go_dont_destroy.GetComponent<Dont_destroy>().level = 3;
                }
                if(this_level == 3)
                {
                    go_dont_destroy.GetComponent<Dont_destroy>().level = 4;
                }
                UnityEngine.SceneManagement.SceneManager.LoadScene("Preloader");
            }
        }
    }
}
