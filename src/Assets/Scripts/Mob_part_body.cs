/*
 * Sits on each hittable piece of a mob and passes weapon hits to the mob's script on the hierarchy
 * root, picking the script by inspector flags. Each Damage method stands for one weapon and hit
 * zone, and calls the matching Get_Damage method on every flagged mob type. When the mob dies, it
 * calls Dead, which stops the root's NavMeshAgent and lets the part fall under gravity. Close
 * combat parts also get an upward push and are frozen in place five seconds later.
 */
using UnityEngine;
using System.Collections;

public class Mob_part_body : MonoBehaviour 
{
    
    /// <summary>
    /// Topmost ancestor, captured in Start. Every hit is forwarded to components on that object.
    /// </summary>
    Transform parent;
    
    /// <summary>
    /// Each flag that is set sends a hit to the matching mob script on the root. If several are
    /// set, one hit reaches each of them; with none set, hits are dropped.
    /// </summary>
    public bool mob_shot_gun;
    public bool mob_close_combat;
    public bool mob_iguana;
    public bool mob_murloc;
    public bool mob_orge_bita;
    public bool mob_orge_warrior;
    public bool mob_orge_shaman;
    public bool mob_succubus;
    
	void Start () 
    {
	    // transform.root is the topmost ancestor, or this object itself when it has no parent.
	    parent = gameObject.transform.root;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    
    /// <summary>
    /// Knife hit, 20 damage on a Mob_close_combat. The enabled check makes parts switched off by a
    /// dying mob ignore further hits. When a flag is set, its component must exist on the root, or
    /// GetComponent gives null and the call throws.
    /// </summary>
    public void Damage_Knife()
    {
        if (mob_close_combat == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_close_combat>().Get_Damage_Knife();
        }
        if (mob_shot_gun == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Fire_Shot_Gun>().Get_Damage_Knife();
        }
        if (mob_iguana == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Iguana>().Get_Damage_Knife();
        }
        if (mob_murloc == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Murloc>().Get_Damage_Knife();
        }
        if (mob_orge_bita == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Orge_Bita>().Get_Damage_Knife();
        }
        if (mob_orge_warrior == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Warrior_Orge>().Get_Damage_Knife();
        }
        if (mob_orge_shaman == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Ogre_Shaman>().Get_Damage_Knife();
        }
        if (mob_succubus == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Succubus>().Get_Damage_Knife();
        }
    }

    /// <summary>
    /// Body pistol hit, which Mob_close_combat turns into 20 damage.
    /// </summary>
    public void Damage_Pistoll()
    {
        if(mob_close_combat == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_close_combat>().Get_Damage_Pistol();
        }
        if (mob_shot_gun == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Fire_Shot_Gun>().Get_Damage_Pistol();
        }
        if (mob_iguana == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Iguana>().Get_Damage_Pistol();
        }
        if (mob_murloc == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Murloc>().Get_Damage_Pistol();
        }
        if (mob_orge_bita == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Orge_Bita>().Get_Damage_Pistol();
        }
        if (mob_orge_warrior == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Warrior_Orge>().Get_Damage_Pistol();
        }
        if (mob_orge_shaman == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Ogre_Shaman>().Get_Damage_Pistol();
        }
        if (mob_succubus == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Succubus>().Get_Damage_Pistol();
        }
    }

    /// <summary>
    /// Pistol head hit, 50 damage on a Mob_close_combat.
    /// </summary>
    public void Damage_Pistoll_Head()
    {
        if(mob_close_combat == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_close_combat>().Get_Damage_Pistol_Head();
        }
        if (mob_shot_gun == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Fire_Shot_Gun>().Get_Damage_Pistol_Head();
        }
        if (mob_iguana == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Iguana>().Get_Damage_Pistol_Head();
        }
        if (mob_murloc == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Murloc>().Get_Damage_Pistol_Head();
        }
        if (mob_orge_bita == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Orge_Bita>().Get_Damage_Pistol_Head();
        }
        if (mob_orge_warrior == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Warrior_Orge>().Get_Damage_Pistol_Head();
        }
        if (mob_orge_shaman == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Ogre_Shaman>().Get_Damage_Pistol_Head();
        }
        if (mob_succubus == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Succubus>().Get_Damage_Pistol_Head();
        }
    }
    /// <summary>
    /// Body shotgun hit, 25 damage on a Mob_close_combat.
    /// </summary>
    public void Damage_Shot_Gun()
    {
        if(mob_close_combat == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_close_combat>().Get_Damage_Shot_Gun();
        }
        if (mob_shot_gun == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Fire_Shot_Gun>().Get_Damage_Shot_Gun();
        }
        if (mob_iguana == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Iguana>().Get_Damage_Shot_Gun();
        }
        if (mob_murloc == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Murloc>().Get_Damage_Shot_Gun();
        }
        if (mob_orge_bita == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Orge_Bita>().Get_Damage_Shot_Gun();
        }
        if (mob_orge_warrior == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Warrior_Orge>().Get_Damage_Shot_Gun();
        }
        if (mob_orge_shaman == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Ogre_Shaman>().Get_Damage_Shot_Gun();
        }
        if (mob_succubus == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Succubus>().Get_Damage_Shot_Gun();
        }
    }

    /// <summary>
    /// Shotgun head hit, 50 damage on a Mob_close_combat.
    /// </summary>
    public void Damage_Shot_Gun_Head()
    {
        if(mob_close_combat == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_close_combat>().Get_Damage_Shot_Gun_Head();
        }
        if (mob_shot_gun == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Fire_Shot_Gun>().Get_Damage_Shot_Gun_Head();
        }
        if (mob_iguana == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Iguana>().Get_Damage_Shot_Gun_Head();
        }
        if (mob_murloc == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Murloc>().Get_Damage_Shot_Gun_Head();
        }
        if (mob_orge_bita == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Orge_Bita>().Get_Damage_Shot_Gun_Head();
        }
        if (mob_orge_warrior == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Warrior_Orge>().Get_Damage_Shot_Gun_Head();
        }
        if (mob_orge_shaman == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Ogre_Shaman>().Get_Damage_Shot_Gun_Head();
        }
        if (mob_succubus == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Succubus>().Get_Damage_Shot_Gun_Head();
        }
    }

    /// <summary>
    /// Body machine gun hit, 40 damage on a Mob_close_combat.
    /// </summary>
    public void Damage_Machine_Gun()
    {
        if(mob_close_combat == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_close_combat>().Get_Damage_Machine_Gun();
        }
        if (mob_shot_gun == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Fire_Shot_Gun>().Get_Damage_Machine_Gun();
        }
        if (mob_iguana == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Iguana>().Get_Damage_Machine_Gun();
        }
        if (mob_murloc == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Murloc>().Get_Damage_Machine_Gun();
        }
        if (mob_orge_bita == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Orge_Bita>().Get_Damage_Machine_Gun();
        }
        if (mob_orge_warrior == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Warrior_Orge>().Get_Damage_Machine_Gun();
        }
        if (mob_orge_shaman == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Ogre_Shaman>().Get_Damage_Machine_Gun();
        }
        if (mob_succubus == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Succubus>().Get_Damage_Machine_Gun();
        }
    }

    /// <summary>
    /// Machine gun head hit, 100 damage on a Mob_close_combat, enough to kill a mob at 100 hp or
    /// less in one shot.
    /// </summary>
    public void Damage_Machine_Gun_Head()
    {
        if(mob_close_combat == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_close_combat>().Get_Damage_Machine_Gun_Head();
        }
        if (mob_shot_gun == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Fire_Shot_Gun>().Get_Damage_Machine_Gun_Head();
        }
        if (mob_iguana == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Iguana>().Get_Damage_Machine_Gun_Head();
        }
        if (mob_murloc == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Murloc>().Get_Damage_Machine_Gun_Head();
        }
        if (mob_orge_bita == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Orge_Bita>().Get_Damage_Machine_Gun_Head();
        }
        if (mob_orge_warrior == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Warrior_Orge>().Get_Damage_Machine_Gun_Head();
        }
        if (mob_orge_shaman == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Ogre_Shaman>().Get_Damage_Machine_Gun_Head();
        }
        if (mob_succubus == true && enabled == true)
        {
            parent.gameObject.GetComponent<Mob_Succubus>().Get_Damage_Machine_Gun_Head();
        }
    }

    /// <summary>
    /// Called by a dying mob for each of its parts. For a close combat mob, the first part to run
    /// while the root's agent is still enabled switches the agent off, gets an upward push and
    /// starts the timed freeze. Parts after it only get gravity. For other mob types, the agent is
    /// switched off and gravity turned on.
    /// </summary>
    public void Dead()
    {
        if (mob_close_combat == true)
        {
            if (parent.GetComponent<NavMeshAgent>().enabled == true)
            {
                parent.GetComponent<NavMeshAgent>().enabled = false;
                // AddForce uses ForceMode.Force by default, so the 600 is applied over one physics
                // step and scaled by the part's mass, not as an instant velocity change.
                GetComponent<Rigidbody>().AddForce(Vector3.up * 600f);
                StartCoroutine(Off_Rigidbody());
            }

            GetComponent<Rigidbody>().useGravity = true;
        }
        
        // Runs for every mob type. It does nothing once the close combat branch has already
        // disabled the agent.
        if (parent.GetComponent<NavMeshAgent>().enabled == true)
        {
            parent.GetComponent<NavMeshAgent>().enabled = false;
        }
        
        GetComponent<Rigidbody>().useGravity = true;
    }
    
    /// <summary>
    /// Five seconds after the push, fixes the part in place: gravity off, kinematic, put to sleep,
    /// collider removed, then this component removed. Mob_close_combat disables this component
    /// right after calling Dead, but that does not stop the coroutine. Unity only stops coroutines
    /// when the component is destroyed or its GameObject deactivated.
    /// </summary>
    IEnumerator Off_Rigidbody()
    {
        Debug.Log("IEnumerator Off_Rigidbody()");
        
        yield return new  WaitForSeconds(5f);
       
        GetComponent<Rigidbody>().useGravity = false;

        GetComponent<Rigidbody>().isKinematic = true;

        GetComponent<Rigidbody>().Sleep();
        // Without a collider the part can no longer be hit or collide with anything.
        Destroy(GetComponent<Collider>());

        Destroy(this);
    }


}
