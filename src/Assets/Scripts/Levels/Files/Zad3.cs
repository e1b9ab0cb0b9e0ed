/*
 * Tracks the third quest's mobs by polling every 1.5 s and dropping any whose Animator is
 * disabled. It also writes remaining/total into the task line every frame. An empty list reports
 * to s_event1 and destroys the object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Zad3 : MonoBehaviour {


    public List<GameObject> mobs;
    public GameObject go_player;

    public Text text_zadanie;

    int mobs_count;

    void Start()
    {
        StartCoroutine(Deactiv_anim());

        // The coroutine runs only up to its first wait before this line, so mobs_count captures
        // the full list; with 5 mobs and 2 removed, the text shows "3/5".
        mobs_count = mobs.Count;
    }

    void Update()
    {

        text_zadanie.text = "- Interrupt all monsters " + mobs.Count + "/" + mobs_count;
    }
    System.Collections.IEnumerator Deactiv_anim()
    {
        yield return new WaitForSeconds(1.5f);
        if (mobs.Count == 0)
        {
            go_player.GetComponent<s_event1>().Zadanie3_report();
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

        StartCoroutine(Deactiv_anim());
    }

    public void Active_Mobs()
    {
        for(int a = 0; a < mobs.Count; a++)
        {
            mobs[a].SetActive(true);
        }
    }
}
