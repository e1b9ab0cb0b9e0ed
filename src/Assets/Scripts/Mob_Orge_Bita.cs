/*
 * Drives a melee enemy that chases the object named "Player" with a NavMeshAgent, choosing run,
 * walk or close attack each frame from its distance to the player, and taking 10 hp from the
 * player on a timer while in reach. Start finds the needed scene objects by name and caches the
 * player's blood overlay. Update reads the flags activ, player_is_trigger, Dead, get_damag and
 * Attack_prik to pick a behaviour. The public Get_Damage_* methods subtract a weapon-specific
 * amount from hp, then start either the Get_Damag stagger coroutine, which pauses Update's chase
 * logic through get_damag, or the Die coroutine. The sounds array is used by index: 0 is the idle
 * loop, 1 the kick and 2 the death sound.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Mob_Orge_Bita : MonoBehaviour {
    /// <summary>
    /// Overwritten in Start with the Player object's transform, so any value set in the inspector
    /// is replaced.
    /// </summary>
    public Transform target;
    public GameObject my_trigger;
    /// <summary>
    /// Both speeds are short values that are copied into agent.speed when the distance band
    /// changes.
    /// </summary>
    public short speed_step;
    public short speed_run;
    /// <summary>
    /// Becomes true the first time hp drops below hp_max and never goes back to false, so one hit
    /// makes the mob chase for good.
    /// </summary>
    public bool activ;
    public short hp;
    public short hp_max;
    /// <summary>
    /// Either this flag or activ turns on the chase and attack logic in Update.
    /// </summary>
    public bool player_is_trigger;

    public bool attack_walk;
    public bool Attack, Attack_prik, Fire;
    public AudioClip[] sounds;
    public GameObject blood_canvas;
    public Image blood;
    public bool Dead;
    public bool Created_audio;
    public bool is_play_audio_kick;
    public bool is_play_audio_idle;
    public GameObject[] part_body;
    public Transform ray_c;
    Transform audio_sound_manager;
    public Transform ref_audio_shot_gun_fire;
    public Transform ref_audio_soldier_hit_02;
    public GameObject part_fire;
    public GameObject prefab_bullet;
    public Transform point_create_bullet;
    /// <summary>
    /// True while Get_Damag runs. Update skips all chasing and attacking during that time.
    /// </summary>
    public bool get_damag;
    public GameObject[] coll_look_ray;
    GameObject go_dont_destroy;
    public Animator anim;
    NavMeshAgent agent;
    /// <summary>
    /// Random delay of 0 to 5 seconds before the first idle sound, so that several mobs do not
    /// start their sounds together.
    /// </summary>
    float rd;
    /// <summary>
    /// Reset to 0.4168 on every frame the mob spends in the walking band.
    /// </summary>
    public float time_fire_w_a = 0.4168f;
    /// <summary>
    /// Countdown in seconds to the next melee hit. It starts at 1, so a player who is already in
    /// reach at spawn is first hit after 1 s; later hits come every 0.85 s.
    /// </summary>
    public float time = 1f;
 public float hitEffectTime= 0.5f;

    /// <summary>
    /// Needs objects named "Dont_destroy", "Audio_sound_manager" and "Player" in the scene, and the
    /// Player component's Blood_Canvas must have an Image. If any is missing, a
    /// NullReferenceException is thrown here.
    /// </summary>
    void Start () {
        rd = Random.Range(0f, 5f);
        go_dont_destroy = GameObject.Find("Dont_destroy");
        audio_sound_manager = GameObject.Find("Audio_sound_manager").transform;
        target = GameObject.Find("Player").transform;
        agent = GetComponent<NavMeshAgent>();
        anim = GetComponent<Animator>();
        blood_canvas = target.gameObject.GetComponent<Player>().Blood_Canvas;
        blood = blood_canvas.GetComponent<Image>();
    }

    void Update () {
        if (Created_audio == false)
        {
            rd -= Time.deltaTime;
            // Created_audio makes this one-shot start of the idle clip happen once per mob.
            if (rd <= 0 && GetComponent<AudioSource>().clip != sounds[0])
            {  
                GetComponent<AudioSource>().clip =  sounds[0];
                GetComponent<AudioSource>().Play();
                Created_audio = true;
            }
        }
        if (hp < hp_max)
        {
            if (activ == false)
            {
                activ = true;
            }
            // Setting Dead to true here stops this branch from starting the death coroutine again
            // on later frames.
            if (hp <= 0 && Dead == false)
            {
                Dead = true;
                StartCoroutine(Die());
            }
        }

        if (activ == true || player_is_trigger == true)
        {
            if(Dead == false && get_damag == false)
            {
                if (Dead == false & Attack == false & Attack_prik == false && anim.name != sounds[0].name)
                {
                    StartCoroutine(Audio_idle());
                }
                // The destination is refreshed every frame, even inside attack reach, where the
                // speed is held at 0.
                agent.SetDestination(target.position);
                // The distance bands do not overlap: 7 or more runs, 3 up to 7 walks, under 3
                // attacks. For example, dist 5 gives the walk band at speed_step, and dist exactly
                // 7 gives the run band.
                float dist = Vector3.Distance(target.position, transform.position);
                if (dist >= 7)
                {
                    if (Attack_prik == true)
                    {
                        Attack_prik = false;
                    }
                    if (time != 0.85f)
                    {
                        time = 0.85f;
                    }
                    if(anim.GetBool("Walk") == true)
                    {
                        anim.SetBool("Walk", false);
                    }
                    if(anim.GetBool("Run") == false)
                    {
                        anim.SetBool("Run", true);
                    }
                    if(anim.GetBool("Prik") == true)
                    {
                        anim.SetBool("Prik", false);
                    }
                    if(Attack == true)
                    {
                        Attack = false;
                    }
                    if(agent.speed != speed_run)
                    {
                        agent.speed = speed_run;
                    }
                }
                // The single & evaluates both sides, but on bools it gives the same result as &&.
                if (dist >= 3 & dist < 7)
                {
                    if (Attack_prik == true)
                    {
                        Attack_prik = false;
                    }
                    if (time != 0.85f)
                    {
                        time = 0.85f;
                    }
                    if (anim.GetBool("Walk") == false)
                    {
                        anim.SetBool("Walk", true);
                    }
                    if (anim.GetBool("Prik") == true)
                    {
                        anim.SetBool("Prik", false);
                    }
                    if (anim.GetBool("Run") == true)
                    {
                        anim.SetBool("Run", false);
                    }
                    if (Attack == true)
                    {
                        Attack = false;
                    }
                    if (agent.speed != speed_step)
                    {
                        agent.speed = speed_step;
                    }
                    if (time_fire_w_a != 0.4168f)
                    {
                        time_fire_w_a = 0.4168f;
                    }
                }
                if (dist < 3)
                {
                    // Rotates the mob toward the player only around Y and keeps the earlier pitch
                    // and roll, so it does not tilt when the player is higher or lower.
                    Vector3 defaultrot = transform.localEulerAngles;
                    transform.LookAt(target.transform.position);
                    transform.localEulerAngles = new Vector3(defaultrot.x, transform.localEulerAngles.y, defaultrot.z);
                    if (Dead == false)
                    {
                        // Setting the speed to 0 holds the mob in place but keeps its path. This
                        // lets it move off at once when the player leaves reach.
                        agent.speed = 0;
                        print("if (dist <= 2)");
                        if (anim.GetBool("Walk") == true)
                        {
                            anim.SetBool("Walk", false);
                        }
                        if (anim.GetBool("Run") == true)
                        {
                            anim.SetBool("Run", false);
                        }
                        if (anim.GetBool("Prik") == false)
                        {
                            anim.SetBool("Prik", true);
                        }
                        if (Attack_prik == false)
                        {
                            Attack_prik = true;
                        }
                        if (target.gameObject.GetComponent<Player>().dead == false)
                        {
                            if(anim.GetBool("Damage") == true)
                            {
                                print("Attack_prik;");
                            }
                            // Each frame subtracts the frame time. At 60 fps, 0.85 s takes about
                            // 51 frames, so the player loses 10 hp roughly every 0.85 s while
                            // staying in reach.
                            time -= 1 * Time.deltaTime;
                            if(time <= 0)
                            {
                                time = 0.85f;
                                // is_play_audio_kick blocks a second Audio_kick from starting
                                // until the running one finishes its 1-second wait.
                                if(anim.GetComponent<AudioSource>().clip != sounds[1] && is_play_audio_kick == false)
                                {
                                    is_play_audio_kick = true;
                                    StartCoroutine(Audio_kick());
                                }
                                // Worked example: a player at 30 hp dies on the third hit, which
                                // lands 1.7 s after the first.
                                target.gameObject.GetComponent<Player>().hp -= 10;
                                blood_canvas.SetActive(true);
                                // Each hit sets the overlay's hitEffectTime back to 2.
                                blood_canvas.GetComponent<Blood_canvas>().hitEffectTime = 2;
                                target.gameObject.GetComponent<Player>().Update_UI_Frame();
                                if (target.gameObject.GetComponent<Player>().hp <= 0)
                                {
                                    target.gameObject.GetComponent<Player>().dead = true;
                                    target.gameObject.GetComponent<Player>().Die();
                                    // Only the idle clip is assigned here; Play is not called.
                                    if (GetComponent<AudioSource>().clip != sounds[0])
                                    {
                                        GetComponent<AudioSource>().clip = sounds[0];
                                    }
                                }
                            }
              
   
                        }
                    }
                }
            }
        }

        if(activ == true)
        {
            // A mob with no path or zero velocity has its Walk and Run flags cleared. Because the
            // attack band sets the speed to 0, this also applies while it attacks. The message is
            // logged on every such frame.
            if (!agent.hasPath || agent.velocity.sqrMagnitude == 0f)
            {
                // Остановился:
                // Выводим его в лог:
                Debug.Log("Не двигается моб!");
                if(anim.GetBool("Walk") == true)
                {
                    anim.SetBool("Walk", false);
                }
                if(anim.GetBool("Run") == true)
                {
                    anim.SetBool("Run", false);
                }
            }
        }
    }

    /// <summary>
    /// Spawns the gunfire sound object at once. After 0.6252 s it deals 10 hp, but only if
    /// attack_walk is still true at that moment.
    /// </summary>
    IEnumerator Fire_Attack_Walk()
    {
        Instantiate(ref_audio_shot_gun_fire, transform.position, transform.rotation);
        yield return new WaitForSeconds(0.6252f);
        if (attack_walk == true)
        {
            Fire = true;
            target.gameObject.GetComponent<Player>().hp -= 10;
            blood_canvas.SetActive(true);
            blood_canvas.GetComponent<Blood_canvas>().hitEffectTime = 2;
            target.gameObject.GetComponent<Player>().Update_UI_Frame();
            if (target.gameObject.GetComponent<Player>().hp <= 0)
            {
                target.gameObject.GetComponent<Player>().dead = true;
                target.gameObject.GetComponent<Player>().Die();
                if (GetComponent<AudioSource>().clip != sounds[0])
                {
                    GetComponent<AudioSource>().clip = sounds[0];
                }
            }
        }
    }
    /// <summary>
    /// After 2 s, and only if Attack is set and the mob is alive, spawns two sound objects and a
    /// bullet at point_create_bullet. This coroutine does not subtract the player's hp. After
    /// another 0.5 s it sets Fire and checks whether the player has died.
    /// </summary>
    IEnumerator Fire_Attack()
    {
        yield return new WaitForSeconds(2);
        if (Attack == true && Dead == false)
        {

            Instantiate(ref_audio_shot_gun_fire, transform.position, transform.rotation);
            Instantiate(ref_audio_soldier_hit_02, transform.position, transform.rotation);
            Instantiate(prefab_bullet, point_create_bullet.position, point_create_bullet.rotation);
     
        }
        target.gameObject.GetComponent<Player>().Update_UI_Frame();
        yield return new WaitForSeconds(0.5f);
        Fire = true;
        if (Attack == true && target.gameObject.GetComponent<Player>().hp <= 0)
        {
            target.gameObject.GetComponent<Player>().dead = true;
            target.gameObject.GetComponent<Player>().Die();
            if (GetComponent<AudioSource>().clip != sounds[0])
            {
                GetComponent<AudioSource>().clip = sounds[0];
            }
        }
    }

    /// <summary>
    /// Shows the fire particle object for 0.35 s.
    /// </summary>
    IEnumerator Fire_Particle()
    {
        part_fire.SetActive(true);
        yield return new WaitForSeconds(0.35f);
        part_fire.SetActive(false);
    }

    /// <summary>
    /// The body runs only when Dead is still false, and Dead is set before the first yield. A
    /// second call made after the first has started therefore does nothing.
    /// </summary>
    IEnumerator Die()
    {
        if (Dead == false)
        {
                 // The kill counter and Count_Kill are updated only when LoggedIn returns true,
                 // while kill_mobs below is incremented for every death.
                 if (Idnet.User.LoggedIn()) 
       {
                go_dont_destroy.GetComponent<Dont_destroy>().count_kill++;
                go_dont_destroy.GetComponent<Dont_destroy>().Count_Kill();
   }
            Dead = true;
            go_dont_destroy.GetComponent<Dont_destroy>().kill_mobs++;
            if (GetComponent<AudioSource>().clip != sounds[2])
            {
                GetComponent<AudioSource>().clip = sounds[2];
                GetComponent<AudioSource>().loop = false;
                GetComponent<AudioSource>().PlayOneShot(sounds[2]);
            }
            // Turns off the trigger, the NavMeshAgent, the animator move flags, the box collider
            // and each body part's Mob_part_body, and destroys the look-ray colliders, so the
            // corpse can no longer be hit or chase.
            my_trigger.SetActive(false);
            GetComponent<NavMeshAgent>().Stop();
            if(anim.GetBool("Walk") == true)
            {
                anim.SetBool("Walk", false);
            }
            if (anim.GetBool("Prik") == true)
            {
                anim.SetBool("Prik", false);
            }
            if (anim.GetBool("Damage") == true)
            {
                anim.SetBool("Damage", false);
            }
            GetComponent<BoxCollider>().enabled = false;
            for(int i = 0; i < part_body.Length; i++)
            {
                part_body[i].GetComponent<Mob_part_body>().enabled = false;
            }
            for(int i = 0; i < coll_look_ray.Length; i++)
            {
                Destroy(coll_look_ray[i]);
            }
            // The integer Random.Range excludes its upper bound, so rd is 1 or 2 with equal
            // chance, and this picks one of two death animations.
            int rd = Random.Range(1, 3);
            if(rd == 1)
            {
                anim.SetBool("Dead",true);
                yield return new WaitForSeconds(2.25f);
                GetComponent<AudioSource>().enabled = false;
                GetComponent<Animator>().enabled = false;
                // Destroy(this) removes only this component. The GameObject, with its audio and
                // animator now disabled, stays in the scene.
                Destroy(this);
            }
            if(rd == 2)
            {
                anim.SetBool("Dead2", true);
                yield return new WaitForSeconds(2.292f);
                GetComponent<AudioSource>().enabled = false;
                GetComponent<Animator>().enabled = false;
                Destroy(this);
            }
        }
    }

    /// <summary>
    /// Update starts this coroutine on every frame when the mob is not attacking. Playback restarts
    /// only if the clip is not already the idle one, so repeated starts do not cut the loop.
    /// </summary>
    IEnumerator Audio_idle()
    {
        yield return new WaitForSeconds(0.01f);
        if (GetComponent<AudioSource>().clip != sounds[0])
        {
            GetComponent<AudioSource>().clip = sounds[0];
            GetComponent<AudioSource>().loop = true;
            GetComponent<AudioSource>().Play();
        }
    }

    /// <summary>
    /// Plays the kick clip on loop for 1 s, then returns to the idle loop if Attack is false.
    /// Clearing is_play_audio_kick at the end lets the next hit start another kick sound.
    /// </summary>
    IEnumerator Audio_kick()
    {
        print("Audio_Kick");
        if (GetComponent<AudioSource>().clip != sounds[1])
        {
            GetComponent<AudioSource>().clip = sounds[1];
            GetComponent<AudioSource>().loop = true;
            GetComponent<AudioSource>().Play();
        }
        yield return new WaitForSeconds(1f);
        if (Attack == false)
        {
            if (GetComponent<AudioSource>().clip != sounds[0])
            {
                GetComponent<AudioSource>().clip = sounds[0];
                GetComponent<AudioSource>().loop = true;
                GetComponent<AudioSource>().Play();
            }
            else if (Dead == true)
            {
                GetComponent<AudioSource>().clip = sounds[0];
                GetComponent<AudioSource>().loop = true;
                GetComponent<AudioSource>().Play();
            }
        }
        is_play_audio_kick = false;
    }

    /// <summary>
    /// Stuns the mob for 1.25 s: Damage animation on, move animations off, speed 0. Attack is set
    /// to true, which stops Update from starting the idle sound.
    /// </summary>
    IEnumerator Get_Damag()
    {
        print("Моб получает урон");
        get_damag = true;
        if (Attack == false)
        {
            Attack = true;
        }
        if (anim.GetBool("Walk") == true)
        {
            anim.SetBool("Walk", false);
        }
        if (anim.GetBool("Run") == true)
        {
            anim.SetBool("Run", false);
        }
        if (anim.GetBool("Prik") == true)
        {
            anim.SetBool("Prik",false);
        }
        if(anim.GetBool("Damage") == false)
        {
            anim.SetBool("Damage", true);
        }
        agent.speed = 0;
        yield return new WaitForSeconds(1.25f);
        // If the mob died during the stun, the coroutine exits and get_damag stays true. This
        // keeps Update's chase logic off for the corpse.
        if (Dead == true)
        {
            yield break;
        }
        // Always resumes at walking speed. Update sets the right speed for the current band on its
        // next frame.
        agent.speed = speed_step;
        if (anim.GetBool("Damage") == true)
        {
            anim.SetBool("Damage", false);
        }
        if(GetComponent<AudioSource>().clip != sounds[0])
        {
            GetComponent<AudioSource>().clip = sounds[0];
            GetComponent<AudioSource>().loop = true;
            GetComponent<AudioSource>().Play();
        }
        get_damag = false;
    }

    /// <summary>
    /// A pistol body hit costs 20 hp. Random.Range(1, 6) returns 1 to 5, so a surviving mob
    /// staggers on 1 hit in 5. A mob at 100 hp dies on the fifth body hit.
    /// </summary>
    public void Get_Damage_Pistol()
    {
        hp -= 20;
        // The checks hp > 0 and hp <= 0 cannot both pass, so each hit starts either a stagger or a
        // death, never both.
        if (hp > 0)
        {
            int rd = Random.Range(1, 6);
            if (rd == 1)
            {
                StartCoroutine(Get_Damag());
            }
        }
        if (hp <= 0)
        {
            StartCoroutine(Die());
        }
    }

    /// <summary>
    /// A pistol head hit costs 50 hp and always staggers a surviving mob.
    /// </summary>
    public void Get_Damage_Pistol_Head()
    {
        hp -= 50;
        if (hp > 0)
        {
            StartCoroutine(Get_Damag());
        }
        if (hp <= 0)
        {
            StartCoroutine(Die());
        }
    }

    /// <summary>
    /// A machine-gun body hit costs 40 hp. Random.Range(1, 3) returns 1 or 2, so a surviving mob
    /// staggers half the time.
    /// </summary>
    public void Get_Damage_Machine_Gun()
    {
        hp -= 40;
        if (hp > 0)
        {
            int rd = Random.Range(1, 3);
            if (rd == 1)
            {
                StartCoroutine(Get_Damag());
            }
        }
        if (hp <= 0)
        {
            StartCoroutine(Die());
        }
    }

    /// <summary>
    /// A machine-gun head hit costs 100 hp and always staggers a mob that survives it.
    /// </summary>
    public void Get_Damage_Machine_Gun_Head()
    {
        hp -= 100;
        if (hp > 0)
        {
            StartCoroutine(Get_Damag());
        }
        if (hp <= 0)
        {
            StartCoroutine(Die());
        }
    }

    /// <summary>
    /// A shotgun hit costs 25 hp and always staggers. A mob at 100 hp dies on the fourth hit.
    /// </summary>
    public void Get_Damage_Shot_Gun()
    {
        hp -= 25;
        if (hp > 0)
        {
            StartCoroutine(Get_Damag());
        }
        if (hp <= 0)
        {
            StartCoroutine(Die());
        }
    }

    /// <summary>
    /// A shotgun head hit costs 50 hp and always staggers a surviving mob.
    /// </summary>
    public void Get_Damage_Shot_Gun_Head()
    {
        hp -= 50;
        if (hp > 0)
        {
            StartCoroutine(Get_Damag());
        }
        if (hp <= 0)
        {
            StartCoroutine(Die());
        }
    }

    /// <summary>
    /// A knife hit costs 20 hp and always staggers, unlike a pistol body hit with the same damage.
    /// </summary>
    public void Get_Damage_Knife()
    {
        hp -= 20;
        if (hp > 0)
        {
            StartCoroutine(Get_Damag());
        }
        if (hp <= 0)
        {
            StartCoroutine(Die());
        }
    }
}
