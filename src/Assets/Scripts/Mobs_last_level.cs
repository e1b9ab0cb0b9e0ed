/*
 * Releases the mobs list in four timed waves: three mobs, three more after 30 seconds, five more
 * after 30 seconds, and the last five after another 30. It therefore needs at least 16 entries.
 * Twenty seconds later it starts polling every 2 seconds and drops mobs whose Animator is
 * disabled. Once the list is empty, it calls Zadanie6_report on the player's s_event1 and destroys
 * itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Mobs_last_level : MonoBehaviour 
{
    
    public List<GameObject> mobs;

    public GameObject player;

	void Start () 
    {
        StartCoroutine(Wave1());
	}

	void Update () 
	{
	
	}
    
    IEnumerator Wave1()
    {
        mobs[0].SetActive(true);
        mobs[1].SetActive(true);
        mobs[2].SetActive(true);
        
        yield return new WaitForSeconds(30f);

        StartCoroutine(Wave2());
    }

    IEnumerator Wave2()
    {
        mobs[3].SetActive(true);
        mobs[4].SetActive(true);
        mobs[5].SetActive(true);
        
        yield return new WaitForSeconds(30f);

        StartCoroutine(Wave3());
    }
    
    IEnumerator Wave3()
    {
        mobs[6].SetActive(true);
        mobs[7].SetActive(true);
        mobs[8].SetActive(true);
        mobs[9].SetActive(true);
        mobs[10].SetActive(true);

        yield return new WaitForSeconds(30f);

        StartCoroutine(Wave4());
    }

    IEnumerator Wave4()
    {
        mobs[11].SetActive(true);
        mobs[12].SetActive(true);
        mobs[13].SetActive(true);
        mobs[14].SetActive(true);
        mobs[15].SetActive(true);

        yield return new WaitForSeconds(20f);
        
        StartCoroutine(proverka());
    }
    
    IEnumerator proverka()
    {
        yield return new WaitForSeconds(2f);
        
        // Removing at i shifts the later entries down, so i-- rechecks the same slot. Example:
        // with [A dead, B dead, C], A is removed, B moves to slot 0 and is checked next, leaving
        // [C].
        for (int i = 0; i < mobs.Count; i++)
        {
            if (mobs[i].GetComponent<Animator>().enabled == false)
            {
                mobs.RemoveAt(i);
                i--;
            } 
        }
        
        if (mobs.Count == 0)
        {
            player.GetComponent<s_event1>().Zadanie6_report();
            
            Destroy(gameObject);
        }
        
        // Schedules the next check 2 seconds later.
        StartCoroutine(proverka());
        
    }
    
    
}
