/*
 * Every 1.5 s of scaled game time, drops the garden mobs whose Animator has been disabled. Once
 * the list is empty, it tells s_event1 the first quest is done and destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class Zad1 : MonoBehaviour {

    public List<GameObject> mobs;

    public GameObject go_player;
    void Start()
    {
        StartCoroutine(Deactiv_anim());
    }
    void Update()
    {
        
    }
    System.Collections.IEnumerator Deactiv_anim()
    {
        yield return new WaitForSeconds(1.5f);
        if (mobs.Count == 0)
        {
            go_player.GetComponent<s_event1>().Zadanie1_report();
            Destroy(gameObject);
        }
        //check mobs
        for (int a = 0; a < mobs.Count;)
        {
            if (!mobs[a].GetComponent<Animator>().enabled)
            {
                mobs.RemoveAt(a);
            }
            else a++;
        }

        // Reschedules itself instead of looping; while Time.timeScale is 0 during dialogs, the
        // wait does not elapse.
        StartCoroutine(Deactiv_anim());
    }
}
