/*
 * Drives one enemy that chases the object named "Player" with a NavMeshAgent, choosing its
 * behaviour from the distance each frame in Update. Beyond 6 units it walks. Between 2 and 6 it
 * casts a ray and fires through Fire_Attack and Fire_Particle when the first thing hit is named
 * "Player". At 2 or less it strikes on a countdown. The public Get_Damage_* methods lower hp and
 * start either the Get_Damag stagger or Die. The flags Dead, get_damag, Fire and Attack are shared
 * between Update and these coroutines and gate what each one may do.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Mob_Ogre_Shaman : MonoBehaviour {

    /// <summary>
    /// Found by name in Start; its Player component supplies the hp, dead flag and blood canvas
    /// that the attacks change.
    /// </summary>
    public Transform target;
    public GameObject my_trigger;

    /// <summary>
    /// Agent speed used while walking; it is restored after the mob stops to attack or stagger.
    /// </summary>
    public short speed_step;
    public bool activ;
    /// <summary>
    /// Any value below hp_max permanently activates the mob in Update; hp at or below zero means
    /// death.
    /// </summary>
    public short hp;
    public byte hp_max;
    /// <summary>
    /// Enables the chase logic in Update as an alternative to activ; this class only reads it.
    /// </summary>
    public bool player_is_trigger;
    public bool attack_walk;
 
    /// <summary>
    /// Set in the 2–6 range and during a stagger; while false, Audio_kick returns the voice to the
    /// idle clip.
    /// </summary>
    public bool Attack;
    public bool Attack_prik;
    /// <summary>
    /// A ranged shot only starts while this is true; Update clears it when a shot starts and
    /// Fire_Attack sets it back, so nothing in Update produces the first shot unless it begins
    /// true.
    /// </summary>
    public bool Fire;

    /// <summary>
    /// Index 0 is the looping idle clip, 1 the kick clip and 2 the death clip, so at least three
    /// entries are needed.
    /// </summary>
    public AudioClip[] sounds;

    public GameObject blood_canvas;
    public Image blood;

    public bool Dead;

    /// <summary>
    /// Becomes true once the delayed first idle sound has been handled, which stops the rd_t_a
    /// countdown.
    /// </summary>
    public bool Created_audio;
    /// <summary>
    /// Blocks a second Audio_kick coroutine until the running one clears this after its one-second
    /// wait.
    /// </summary>
    public bool is_play_audio_kick;
    public bool is_play_audio_idle;

    public GameObject[] part_body;
    public Transform ray_c;
    private Transform audio_sound_manager;
    public Transform ref_audio_shot_gun_fire;
    public Transform ref_audio_soldier_hit_02;
    public GameObject part_fire;
    public GameObject prefab_bullet;
    public Transform point_create_bullet;
 
    /// <summary>
    /// True while Get_Damag runs; Update skips all chasing and attacking while it is set.
    /// </summary>
    public bool get_damag;
    public GameObject[] coll_look_ray;
    private GameObject go_dont_destroy;

    public Animator anim;
    NavMeshAgent agent;
    /// <summary>
    /// Random delay of 0–5 seconds before the first idle sound, counted down in Update.
    /// </summary>
    float rd_t_a;

    /// <summary>
    /// Only written in Update (set to 0.55 when far away); nothing in this class reads it.
    /// </summary>
    public float time_fire_w_a = 0.4168f;
    /// <summary>
    /// Melee countdown in seconds; it starts at 1, is reset to 0.8 after each strike and returns to
    /// 1 when the player backs off.
    /// </summary>
    public float time = 1f;
    public float hitEffectTime = 0.5f;

    /// <summary>
    /// Each Find relies on objects named "Dont_destroy", "Audio_sound_manager" and "Player"
    /// existing; a missing one makes the following .transform or GetComponent chain throw.
    /// </summary>
    void Start()
    {
        rd_t_a = Random.Range(0f, 5f);
        go_dont_destroy = GameObject.Find("Dont_destroy");

        audio_sound_manager = GameObject.Find("Audio_sound_manager").transform;

        target = GameObject.Find("Player").transform;

        agent = GetComponent<NavMeshAgent>();
        anim = GetComponent<Animator>();

        blood_canvas = target.gameObject.GetComponent<Player>().Blood_Canvas;
        blood = blood_canvas.GetComponent<Image>();
    }

    void Update()
    {
        if (!Created_audio)
        {

            // Counts down the random delay, plays sounds[0] once unless it is already the clip,
            // then stops counting.
            rd_t_a -= Time.deltaTime;
            if (rd_t_a <= 0f)
            {
                if (GetComponent<AudioSource>().clip != sounds[0])
                {
                    GetComponent<AudioSource>().clip = sounds[0];
                    GetComponent<AudioSource>().Play();
                }

                Created_audio = true;
            }
        }

        // The first hit below hp_max switches activ on for good; this block also catches hp at or
        // below zero for a mob not yet marked dead.
        if(hp < hp_max)
        {
            if(!activ)
            {
                activ = true;
            }

            if (hp <= 0 && !Dead)
            {
                Dead = true;
                StartCoroutine(Die());
            }
        }

        if (activ || player_is_trigger)
        {
            // Nothing below runs for a dead or staggered mob, so these flags freeze movement and
            // attacks.
            if (!Dead && !get_damag)
            {
                // A new Audio_idle coroutine starts on every frame this holds; each one only
                // changes the clip if it is not already sounds[0].
                if (!Dead & !Attack & !Attack_prik && anim.name != sounds[0].name)
                {
                    StartCoroutine(Audio_idle());
                }

                // The destination is refreshed every frame so the agent follows a moving player.
                agent.SetDestination(target.position);

                float dist_t_m = Vector3.Distance(target.position, transform.position);

                // Far branch: walk animation on, attack off, normal speed back.
                if(dist_t_m > 6)
                {
                    if(!anim.GetBool("Walk"))
                    {
                        anim.SetBool("Walk", true);
                    }

                    if (anim.GetBool("Attack"))
                    {
                        anim.SetBool("Attack", false);
                    }

                    if (Attack)
                    {
                        Attack = false;
                    }

                    if (agent.speed != speed_step)
                    {
                        agent.speed = speed_step;
                    }

                    if(time_fire_w_a != 0.55f)
                    {
                        time_fire_w_a = 0.55f;
                    }
                }

                // Exact distances of 6 or 2 fall through; for example, at exactly 6 neither the
                // far branch nor this one runs that frame.
                if (dist_t_m < 6 && dist_t_m > 2 && !Dead)
                {
                    if (!Attack)
                    {
                        Attack = true;
                    }

                    if (Attack_prik)
                    {
                        Attack_prik = false;
                    }

                    RaycastHit hit;   
                    Vector3 forward = ray_c.TransformDirection( (audio_sound_manager.position - ray_c.position));

                    Ray ray = new Ray(ray_c.position, audio_sound_manager.position - ray_c.position);

                    // The ray runs from ray_c toward audio_sound_manager's position with no
                    // distance limit, and the name of the first transform hit picks between
                    // shooting and walking.
                    if (Physics.Raycast(ray_c.position, (audio_sound_manager.position - ray_c.position), out hit))
                    {
                        Vector3 forw = ray_c.TransformDirection((audio_sound_manager.position - ray_c.position)) * 10;

                        Debug.DrawRay(ray_c.position, (audio_sound_manager.position - ray_c.position), Color.green);

                        // Clear line: the mob stops and plays the ranged attack. Clearing Fire
                        // keeps new Fire_Attack coroutines from starting every frame until the
                        // running one sets it true again.
                        if (hit.transform.name == "Player")
                        {
                            agent.speed = 0f;

                            if (anim.GetBool("Walk"))
                            {
                                anim.SetBool("Walk", false);
                            }

                            if (!anim.GetBool("Attack"))
                            {
                                anim.SetBool("Attack",true);
                            }

                            if (anim.GetBool("Prik"))
                            {
                                anim.SetBool("Prik", false);
                            }

                            if (Fire)
                            {
                                StartCoroutine(Fire_Attack());
                                StartCoroutine(Fire_Particle());

                                Fire = false;
                            }
                        }

                        // Something else blocks the ray, so the mob keeps walking at speed_step
                        // with attack and melee animations off.
                        if (hit.transform.name != "Player")
                        {
                            agent.speed = speed_step;
                           
                            if (anim.GetBool("Attack"))
                            {
                                anim.SetBool("Attack", false);
                            }
                       
                            if (!anim.GetBool("Walk"))
                            {
                                anim.SetBool("Walk", true);
                            }

                            if (anim.GetBool("Prik"))
                            {
                                anim.SetBool("Prik", false);
                            }
                        }
                    }
                }

                if (dist_t_m < 3)
                {
                    // LookAt may also tilt the mob, so the old x and z angles are restored and
                    // only the new yaw is kept.
                    Vector3 angles = transform.localEulerAngles;

                    transform.LookAt(target.transform.position);
                    transform.localEulerAngles = (new Vector3(angles.x, transform.localEulerAngles.y, angles.z));

                    // Melee range: the mob stands still with only the Prik animation on.
                    if (dist_t_m <= 2 && !Dead)
                    {
                        agent.speed = 0f;

                        if (anim.GetBool("Walk"))
                        {
                            anim.SetBool("Walk", false);
                        }

                        if (!anim.GetBool("Prik"))
                        {
                            anim.SetBool("Prik",true);
                        }

                        if (anim.GetBool("Attack"))
                        {
                            anim.SetBool("Attack", false);
                        }

                        Attack_prik = true;

                        if (!target.gameObject.GetComponent<Player>().dead && Attack_prik)
                        {
                            // With the starting value of 1, the first strike lands after 1 s and
                            // later ones every 0.8 s; at 10 hp per strike, a player with 100 hp
                            // dies after 10 strikes, about 1 + 9 × 0.8 = 8.2 s.
                            time -= 1 * Time.deltaTime;
                            if (time <= 0)
                            {
                                time = 0.8f;

                                // The kick sound starts only if it is not already the clip and no
                                // Audio_kick is running.
                                if (anim.GetComponent<AudioSource>().clip != sounds[1] && !is_play_audio_kick)
                                {
                                    is_play_audio_kick = true;

                                    StartCoroutine(Audio_kick());
                                }

                                target.gameObject.GetComponent<Player>().hp -= 10;

                                blood_canvas.SetActive(true);
                                blood_canvas.GetComponent<Blood_canvas>().hitEffectTime = 2f;
                                target.gameObject.GetComponent<Player>().Update_UI_Frame();

                                // A killing strike marks the player dead and sets the idle clip
                                // without calling Play.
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
                    }

                    // This only runs inside the under-3 block, so stepping back to between 2 and 3
                    // resets the countdown to a full second, while leaving beyond 3 keeps its
                    // current value.
                    if (dist_t_m >= 2 && time != 1f)
                    {
                        time = 1f;
                    }
                }
            }
        }

        // Runs after the chase logic, so an agent with no path or zero velocity turns Walk off
        // even if it was set earlier in the same frame, for example while stopped to shoot.
        if (activ)
        {
            if (!agent.hasPath || agent.velocity.sqrMagnitude == 0f)
            {
                Debug.Log("Не двигается моб!");

                if (anim.GetBool("Walk"))
                {
                    anim.SetBool("Walk", false);
                }
            }
        }
    }

    /// <summary>
    /// Spawns the shot-sound object at once, then after the wait, only if attack_walk is set, deals
    /// the same 10 damage and kill check as the melee strike.
    /// </summary>
    IEnumerator Fire_Attack_Walk()
    {
        Instantiate(ref_audio_shot_gun_fire, transform.position, transform.rotation);

        yield return new WaitForSeconds(0.6252f);

        if(attack_walk)
        {
            Fire = true;
            target.gameObject.GetComponent<Player>().hp -= 10;

            blood_canvas.SetActive(true);
            blood_canvas.GetComponent<Blood_canvas>().hitEffectTime = 2f;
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
    /// A bullet spawns only if, at each of three checks 0.5 s apart, the animator has Damage, Walk
    /// and Prik all off; any of them breaks the chain. Fire returns to true 0.5 s later, so shots
    /// are at least 2 s apart.
    /// </summary>
    IEnumerator Fire_Attack()
    {
        yield return new WaitForSeconds(0.5f);

        if (!Dead && !anim.GetBool("Damage") && !anim.GetBool("Walk") && !anim.GetBool("Prik"))
        {
            yield return new WaitForSeconds(0.5f);

            if (!anim.GetBool("Damage") && !anim.GetBool("Walk") && !anim.GetBool("Prik"))
            {
                yield return new WaitForSeconds(0.5f);

                if (!anim.GetBool("Damage") && !anim.GetBool("Walk") && !anim.GetBool("Prik"))
                {
                    Instantiate(ref_audio_shot_gun_fire, transform.position, transform.rotation);
                    Instantiate(ref_audio_soldier_hit_02, transform.position, transform.rotation);

                    Instantiate(prefab_bullet, point_create_bullet.position, point_create_bullet.rotation);
                }
            }
        }

        target.gameObject.GetComponent<Player>().Update_UI_Frame();

        yield return new WaitForSeconds(0.5f);

        Fire = true;

        // The kill check runs only while Attack is still set, after the extra half-second wait.
        if (Attack)
        {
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
    /// Shows the firing effect for 0.35 s alongside Fire_Attack.
    /// </summary>
    IEnumerator Fire_Particle()
    {
        part_fire.SetActive(true);

        yield return new WaitForSeconds(0.35f);

        part_fire.SetActive(false);
    }

    /// <summary>
    /// Runs only while Dead is false. It counts the kill (count_kill only for a logged-in user,
    /// kill_mobs always), plays the death clip, disables the trigger, agent, collider and body-part
    /// scripts, destroys the look-ray objects and plays one of two death animations.
    /// </summary>
    IEnumerator Die()
    {
        if(!Dead)
        {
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

                // Looping is turned off so the death clip does not repeat.
                GetComponent<AudioSource>().loop = false;
                GetComponent<AudioSource>().PlayOneShot(sounds[2]);
            }

            my_trigger.SetActive(false);
            GetComponent<NavMeshAgent>().Stop();

            if (anim.GetBool("Walk"))
            {
                anim.SetBool("Walk", false);
            }

            if (anim.GetBool("Prik"))
            {
                anim.SetBool("Prik", false);
            }

            if (anim.GetBool("Attack"))
            {
                anim.SetBool("Attack", false);
            }

            if (anim.GetBool("Damage"))
            {
                anim.SetBool("Damage", false);
            }

            GetComponent<BoxCollider>().enabled = false;

            for (int i = 0; i < part_body.Length; i++)
            {
                part_body[i].GetComponent<Mob_part_body>().enabled = false;
            }

            for (int i = 0; i < coll_look_ray.Length; i++)
            {
                Destroy(coll_look_ray[i]);
            }

            // The integer Random.Range excludes its upper bound, so rd is 1 or 2 with equal
            // chance.
            int rd = Random.Range(1,3);

            if(rd == 1)
            {
                anim.SetBool("Dead", true);

                yield return new WaitForSeconds(1.667f);

                GetComponent<AudioSource>().enabled = false;
                GetComponent<Animator>().enabled = false;

                // Only this component is destroyed; the GameObject and its mesh stay in the scene.
                Destroy(this);
            }

            if(rd == 2)
            {
                anim.SetBool("Dead2", true);

                yield return new WaitForSeconds(2.917f);

                GetComponent<AudioSource>().enabled = false;
                GetComponent<Animator>().enabled = false;

                Destroy(this);
            }
        }
    }

    /// <summary>
    /// After a short delay, switches to the looping idle clip unless it is already playing.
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
    /// Loops the kick clip for a second, returns to idle when Attack is off, then clears
    /// is_play_audio_kick so a later strike can start it again.
    /// </summary>
    IEnumerator Audio_kick()
    {
        Debug.Log("Audio_Kick");

        if (GetComponent<AudioSource>().clip != sounds[1])
        {
            GetComponent<AudioSource>().clip = sounds[1];
            GetComponent<AudioSource>().loop = true;
            GetComponent<AudioSource>().Play();
        }

        yield return new WaitForSeconds(1f);

        if(!Attack)
        {
            if (GetComponent<AudioSource>().clip != sounds[0])
            {
                GetComponent<AudioSource>().clip = sounds[0];
                GetComponent<AudioSource>().loop = true;
                GetComponent<AudioSource>().Play();
            }
        }
        else if (Dead)
        {
            if (GetComponent<AudioSource>().clip != sounds[0])
            {
                GetComponent<AudioSource>().clip = sounds[0];
                GetComponent<AudioSource>().loop = true;
                GetComponent<AudioSource>().Play();
            }
        }

        is_play_audio_kick = false;
    }

    /// <summary>
    /// Stagger: get_damag pauses Update's chase while all movement bools are turned off, Damage is
    /// turned on and the agent is held at speed 0 for 0.625 s.
    /// </summary>
    IEnumerator Get_Damag()
    {
        Debug.Log("Моб получает урон");

        get_damag = true;

        if (!Attack)
        {
            Attack = true;
        }

        if (anim.GetBool("Walk"))
        {
            anim.SetBool("Walk", false);
        }

        if (anim.GetBool("Prik"))
        {
            anim.SetBool("Prik", false);
        }

        if (anim.GetBool("Attack"))
        {
            anim.SetBool("Attack", false);
        }

        if (!anim.GetBool("Damage"))
        {
            anim.SetBool("Damage", true);
        }

        agent.speed = 0f;

        yield return new WaitForSeconds(0.625f);
        // If the mob died during the stagger, the coroutine exits and leaves get_damag set; Dead
        // alone already keeps Update's chase block off.
        if (Dead)
        {
            yield break;
        }

        if (anim.GetBool("Damage"))
        {
            anim.SetBool("Damage", false);
        }

        agent.speed = speed_step;

        if (GetComponent<AudioSource>().clip != sounds[0])
        {
            GetComponent<AudioSource>().clip = sounds[0];
            GetComponent<AudioSource>().loop = true;
            GetComponent<AudioSource>().Play();
        }

        get_damag = false;
    }

    // Урон от пистолета //
    public void Get_Damage_Pistol()
    {
        // Pistol body hit: 20 damage; a survivor staggers with a 1 in 5 chance, since
        // Random.Range(1, 6) returns 1 to 5.
        hp -= 20;

        if(hp > 0)
        {
            int rd = Random.Range(1, 6);

            if(rd == 1)
            {
                StartCoroutine(Get_Damag());
            }
        }

        // Die itself ignores repeat calls: hits after death start it again, but it returns at once
        // because Dead is already set.
        if (hp <= 0)
        {
            StartCoroutine(Die());
        }
    }

    // Урон в Голову // 
    // от пистолета //
    public void Get_Damage_Pistol_Head()
    {
        // Head hits always stagger a surviving mob.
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

    // Урон от МП 5 // 
    public void Get_Damage_Machine_Gun()
    {
        // Machine-gun body hit: 40 damage; Random.Range(1, 3) returns 1 or 2, so a survivor
        // staggers half the time.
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

    // Урон в Голову // 
    // от МП 5 //
    public void Get_Damage_Machine_Gun_Head()
    {
        // 100 damage per head hit; hp is a short, so any value from a byte hp_max falls to zero or
        // below without overflow.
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

    // Урон от Обреза //
    public void Get_Damage_Shot_Gun()
    {
        // Shotgun body hit: 25 damage, and a survivor always staggers.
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

    // Урон в Голову // 
    // от Обреза //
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

    // Урон от НОЖА //
    public void Get_Damage_Knife()
    {
        // Knife: 20 damage, the same as a pistol body hit, but a survivor always staggers.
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
