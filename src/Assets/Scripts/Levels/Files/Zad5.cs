/*
 * One-shot pickup trigger: the player entering reports the fifth quest to s_event1, and the object
 * then destroys itself.
 */
using UnityEngine;

public class Zad5 : MonoBehaviour {


    public GameObject go_player;
    void Start()
    {

    }

    void Update()
    {

    }
    void OnTriggerEnter(Collider other)
    {
        if(other.name == "Player")
        {
            go_player.GetComponent<s_event1>().Zadanie5_report();
            Destroy(gameObject);
        }
    }
}
