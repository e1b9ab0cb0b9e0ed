/*
 * One-shot trigger: the player entering reports the second quest to s_event1, and the object then
 * destroys itself.
 */
using UnityEngine;

public class Zad2 : MonoBehaviour {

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
            go_player.GetComponent<s_event1>().Zadanie2_report();
            Destroy(gameObject);       
        }
    }
}
