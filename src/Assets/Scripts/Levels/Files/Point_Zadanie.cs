/*
 * Quest marker trigger. When the player walks in, number picks which s_event1 step runs, after the
 * player's animations are stopped, and the marker then switches itself off. s_event1's report
 * methods set a new number and reactivate the same marker, so one object leads the player through
 * the whole quest chain.
 */
using UnityEngine;

public class Point_Zadanie : MonoBehaviour {

    /// <summary>
    /// Step selector. 1 opens the start help; 2, 6 and 9 start new quests; 3, 4, 5, 7, 8 and 10 are
    /// quest hand-ins. Any other value makes entering do nothing.
    /// </summary>
    public byte number;

    GameObject go_player;
    void Start()
    {
        // Looked up once by name; every branch uses both the Player and the s_event1 components on
        // this object.
        go_player = GameObject.Find("Player");
    }

    void Update()
    {

    }
    void OnTriggerEnter(Collider other)
    {
        if(other.name == "Player")
        {
            // The tests are separate ifs, but only one branch runs, because none of the called
            // s_event1 methods change number before the later tests.
            if(number == 1)
            {
                go_player.GetComponent<Player>().Deactiv_All_Anim();
                go_player.GetComponent<s_event1>().Help_Start_Input();
                // Disabling the marker stops further triggers until a report method reactivates
                // it.
                gameObject.SetActive(false);
            }

            if(number == 2)
            {
                go_player.GetComponent<Player>().Deactiv_All_Anim();
                go_player.GetComponent<s_event1>().Zadanie1();
                gameObject.SetActive(false);
            }

            if(number == 3)
            {
                go_player.GetComponent<Player>().Deactiv_All_Anim();
                go_player.GetComponent<s_event1>().Zadanie1_complate();
                gameObject.SetActive(false);
            }

            if(number  == 4)
            {
                go_player.GetComponent<Player>().Deactiv_All_Anim();
                go_player.GetComponent<s_event1>().Zadanie2_complate();
                gameObject.SetActive(false);
            }

            if(number  ==5)
            {
                go_player.GetComponent<Player>().Deactiv_All_Anim();
                go_player.GetComponent<s_event1>().Zadanie3_complate();
                gameObject.SetActive(false);
            }

            if(number == 6)
            {
                go_player.GetComponent<Player>().Deactiv_All_Anim();
                go_player.GetComponent<s_event1>().Zadanie4();
                gameObject.SetActive(false);
            }
            if(number == 7)
            {
                go_player.GetComponent<Player>().Deactiv_All_Anim();
                go_player.GetComponent<s_event1>().Zadanie4_complate();
                gameObject.SetActive(false);
            }
            if (number == 8)
            {
                go_player.GetComponent<Player>().Deactiv_All_Anim();
                go_player.GetComponent<s_event1>().Zadanie5_complate();
                gameObject.SetActive(false);
            }
            if(number == 9)
            {
                go_player.GetComponent<Player>().Deactiv_All_Anim();
                go_player.GetComponent<s_event1>().Zadanie6();
                gameObject.SetActive(false);
            }
            if(number == 10)
            {
                go_player.GetComponent<Player>().Deactiv_All_Anim();
                go_player.GetComponent<s_event1>().Zadanie6_complate();
                gameObject.SetActive(false);
            }

        }
    }
}
