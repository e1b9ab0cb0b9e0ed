/*
 * Opens the scene named "Level" plus the stored level, such as "Level1".
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Preloader : MonoBehaviour
{
    void Start()
    {
        SceneManager.LoadScene("Level" + GameObject.Find("Dont_destroy").GetComponent<Dont_destroy>().level);
    }
}
