/*
 * Child trigger volume that wakes its parent mob. When the player enters, it sets activ and
 * player_is_trigger on each mob component chosen by the flags; when the player leaves, it clears
 * player_is_trigger only. Several flags may be set at once, and each chosen component must exist
 * on the parent.
 */
using UnityEngine;

public class TriggerMob : MonoBehaviour {

    /// <summary>
    /// Each true flag names a mob component to signal; with none set, the trigger does nothing.
    /// </summary>
    public bool mob_shot_gun, mob_close_combat, mob_Iguana, mob_murloc, mob_orge_bita, mob_orge_warrior, mob_orge_shaman, mob_succubus;

    public GameObject this_mob;
    void Start()
    {
        // The public value is replaced here with the parent, so this object must be a child of the
        // mob.
        this_mob = transform.parent.gameObject;
    }

    void Update()
    {

    }
    /// <summary>
    /// activ is set on every entry but never cleared in this class, so once the player has entered,
    /// the mob stays active after they leave.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        // Matching is by object name, so only a collider named exactly Player counts.
        if(other.name == "Player")
        {
            if (mob_close_combat)
            {
                this_mob.GetComponent<Mob_close_combat>().activ = true;
                this_mob.GetComponent<Mob_close_combat>().player_is_trigger = true;
            }
            if (mob_shot_gun)
            {
                this_mob.GetComponent<Mob_Fire_Shot_Gun>().activ = true;
                this_mob.GetComponent<Mob_Fire_Shot_Gun>().player_is_trigger = true;
            }
            if(mob_Iguana)
            {
                this_mob.GetComponent<Mob_Iguana>().activ = true;
                this_mob.GetComponent<Mob_Iguana>().player_is_trigger = true;
            }
            if(mob_murloc)
            {
                this_mob.GetComponent<Mob_Murloc>().activ = true;
                this_mob.GetComponent<Mob_Murloc>().player_is_trigger = true;
            }
            if(mob_orge_bita)
            {
                this_mob.GetComponent<Mob_Orge_Bita>().activ = true;
                this_mob.GetComponent<Mob_Orge_Bita>().player_is_trigger = true;
            }
            if(mob_orge_warrior)
            {
                this_mob.GetComponent<Mob_Warrior_Orge>().activ = true;
                this_mob.GetComponent<Mob_Warrior_Orge>().player_is_trigger = true;
            }
            if(mob_orge_shaman)
            {
                this_mob.GetComponent<Mob_Ogre_Shaman>().activ = true;
                this_mob.GetComponent<Mob_Ogre_Shaman>().player_is_trigger = true;
            }
            if(mob_succubus)
            {
                this_mob.GetComponent<Mob_Succubus>().activ = true;
                this_mob.GetComponent<Mob_Succubus>().player_is_trigger = true;
            }
        }
    }



    /// <summary>
    /// Exit mirrors entry flag by flag but touches only player_is_trigger; for example, a murloc
    /// trigger leaves activ true and player_is_trigger false.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        if(other.name == "Player")
        {
            if (mob_close_combat)
            {
                this_mob.GetComponent<Mob_close_combat>().player_is_trigger = false;
            }
            if (mob_shot_gun)
            {
                this_mob.GetComponent<Mob_Fire_Shot_Gun>().player_is_trigger = false;
            }
            if (mob_Iguana)
            {
                this_mob.GetComponent<Mob_Iguana>().player_is_trigger = false;
            }
            if (mob_murloc)
            {
                this_mob.GetComponent<Mob_Murloc>().player_is_trigger = false;
            }
            if (mob_orge_bita)
            {
                this_mob.GetComponent<Mob_Orge_Bita>().player_is_trigger = false;
            }
            if (mob_orge_warrior)
            {
                this_mob.GetComponent<Mob_Warrior_Orge>().player_is_trigger = false;
            }
            if (mob_orge_shaman)
            {
                this_mob.GetComponent<Mob_Ogre_Shaman>().player_is_trigger = false;
            }
            if (mob_succubus)
            {
                this_mob.GetComponent<Mob_Succubus>().player_is_trigger = false;
            }
        }
    }
}
