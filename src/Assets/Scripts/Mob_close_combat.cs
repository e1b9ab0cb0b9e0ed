/*
 * Drives a melee enemy. Once it has taken damage or player_is_trigger is set, a NavMeshAgent
 * chases the object named Player. Within 2 units it strikes once a second for 10 hp, shows the
 * player's blood overlay and kills the player at 0 hp. Update runs the chase, the animator Walk
 * and Attack_2 flags, and the switch between idle and kick sounds. The Get_Damage methods, reached
 * through Mob_part_body, lower hp. Death goes through the Die coroutine, guarded by the Dead flag,
 * which shuts down the agent, collider and Animator and hands the body parts to physics.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class Mob_close_combat : MonoBehaviour 
{
	public Transform target;
    public GameObject my_trigger;
    /// <summary>
    /// Seconds left until the next melee hit. It counts down only within 2 units and is reset to 1
    /// after each hit, and whenever the distance is 2 or more.
    /// </summary>
    public float time = 1f;
    public bool activ;
    /// <summary>
    /// Current health, lowered by the Get_Damage methods. Any value below hp_max makes the mob
    /// chase, and 0 or less kills it.
    /// </summary>
    public short hp;
    public byte hp_max;

    public bool player_is_trigger;
    public bool Attack;

    /// <summary>
    /// Index 0 is the looping idle clip, 1 the looping kick clip and 2 the death clip, so at least
    /// three entries are needed.
    /// </summary>
    public AudioClip[] sounds;

    public float hitEffectTime = 0.5f;
    public GameObject blood_canvas;
    public Image blood;

    public bool Dead;
    public bool Created_audio;
    public bool is_play_audio_kick;
    public bool is_play_audio_idle;

    public GameObject[] part_body;

    public Animator anim;

    private NavMeshAgent agent;
    private float rnd;

	void Start () 
	{
        // Random delay of 0 to 5 seconds before the idle sound first plays, which staggers the
        // start between mobs spawned together.
        rnd = Random.Range(0f, 5f);
        // The target is found by the exact name Player. If no such object exists, reading
        // transform throws here.
        target = GameObject.Find("Player").transform;
        agent = GetComponent<NavMeshAgent>();
        anim = GetComponent<Animator>();
        blood_canvas = target.gameObject.GetComponent<Player>().Blood_Canvas;
        blood = blood_canvas.GetComponent<Image>();
	}

	void Update () 
	{
        if (Created_audio == false)
        {
            rnd -= Time.deltaTime;

            if (rnd <= 0f)
            {
                GetComponent<AudioSource>().clip = sounds[0];
                GetComponent<AudioSource>().Play();
                Created_audio = true;
            }
        }

        // Any damage taken makes the mob chase for good. The hp check here catches 0 or less
        // reached by any route, and the Dead flag makes sure Die starts at most once.
        if (hp < hp_max)
        {
            if (activ == false)
            {
                activ = true;
            }

            if (hp <= 0)
            {
                if(Dead == false)
                {
                    Dead = true;
                    StartCoroutine(Die());
                }
            }
        }
		
		// Re-aims the agent at the player's current position every frame while chasing.
		if((activ == true || player_is_trigger == true) && Dead == false)
		{
		    agent.SetDestination(target.position);
            
            float dist = Vector3.Distance(target.position, transform.position);
            
            if(dist > 3 && anim.GetBool("Walk") == false)
            {
                anim.SetBool("Attack_2", false);
                anim.SetBool("Walk", true);
            }

            if(dist < 3)
            {
                // Faces the player by turning about the vertical axis only. LookAt may tilt the
                // mob, so the old X and Z angles are put back.
                Vector3 angles = transform.localEulerAngles;
                
                transform.LookAt(target.transform.position);
                
                transform.localEulerAngles = new Vector3(angles.x, transform.localEulerAngles.y, angles.z);
                
                if(dist <= 2)
                {
                    Debug.Log("if (dist <= 2)");
                    anim.SetBool("Walk", false);
                    anim.SetBool("Attack_2", true);
                    Attack = true;

                    if(target.gameObject.GetComponent<Player>().dead == false && Attack == true)
                    {
                        Debug.Log("Attack;");
                        // Example: at 60 frames per second, time drops by about 0.0167 per frame
                        // and reaches 0 after about 60 frames, so the player loses 10 hp roughly
                        // once a second.
                        time = time - 1 * Time.deltaTime;

                        if (time <= 0f)
                        {
                            time = 1f;

                            // The kick sound starts only when it is not already the current clip
                            // and no Audio_kick coroutine is still running.
                            if (anim.GetComponent<AudioSource>().clip != sounds[1] && is_play_audio_kick == false)
                            {
                                is_play_audio_kick = true;
                                StartCoroutine(Audio_kick());
                            }
                            
                            target.gameObject.GetComponent<Player>().hp = target.gameObject.GetComponent<Player>().hp - 10;
                            
                            blood_canvas.SetActive(true);
                            
                            blood_canvas.GetComponent<Blood_canvas>().hitEffectTime = 2.0f;

                            target.gameObject.GetComponent<Player>().Update_UI_Frame();
                            
                            // Marking the player dead makes the dead check above skip all further
                            // hits. The idle clip is assigned here but not played.
                            if (target.gameObject.GetComponent<Player>().hp <= 0)
                            {
                                target.gameObject.GetComponent<Player>().dead = true;
                                target.gameObject.GetComponent<Player>().Die();
                                GetComponent<AudioSource>().clip = sounds[0];
                            }
                        }  
                    }
                }


                // Leaving the 2 unit range ends the attack and resets the timer, so the first hit
                // after coming back waits a full second.
                if(dist >= 2)
                {
                    if (Attack)
                    {
                        Attack = false;
                    }

                    if (time != 1f)
                    {
                        time = 1f;
                    }
                }

                // Returns to the looping idle sound whenever the mob is close but not attacking
                // and another clip is current.
                if (Dead == false && Attack == false && GetComponent<AudioSource>().clip != sounds[0])
                {
                    StartCoroutine(Audio_idle());
                    Debug.Log("StartCoroutine(Audio_idle())");
                }
            }		
		}
		
		if(activ == true)
        {
            // Clears the walk animation once the agent has no path or has stopped moving.
            if (!agent.hasPath || agent.velocity.sqrMagnitude == 0f) 
            {
                Debug.Log("Не двигается моб!");
                
                if (anim.GetBool("Walk") == true)
                {
                    anim.SetBool("Walk", false);
                }
            }
        } 
	}
	
	/// <summary>
	/// Plays the death clip once and switches off the trigger child, agent, box collider and
	/// Animator. After a short wait it hands every body part to physics, then removes only this
	/// component and leaves the GameObject in place.
	/// </summary>
	IEnumerator Die()
    {
        if (Dead == false)
        {
            Dead = true;
        }

        GetComponent<AudioSource>().clip = sounds[2];
        GetComponent<AudioSource>().loop = false;
        GetComponent<AudioSource>().PlayOneShot(sounds[2]);
        
        my_trigger.SetActive(false);
        
        GetComponent<NavMeshAgent>().Stop();

        if (anim.GetBool("Walk") == true)
        {
            anim.SetBool("Walk", false);
        }
        else if (anim.GetBool("Attack_2") == true)
        {
            anim.SetBool("Attack_2", false);
        }

        GetComponent<BoxCollider>().enabled = false;

        // A disabled Animator is what Mobs_last_level checks to count this mob as dead.
        GetComponent<Animator>().enabled = false;



        yield return new  WaitForSeconds(0.005f);
        
       

           
              // Each part is given Dead before its Mob_part_body is disabled, so later hits on the
              // corpse no longer reach this script. Every entry must carry that component.
              for (byte i = 0; i < part_body.Length; i++)
              {
                  part_body[i].GetComponent<Mob_part_body>().Dead(); 
                  part_body[i].GetComponent<Mob_part_body>().enabled = false;
              }

        GetComponent<AudioSource>().enabled = false;     
     
        Destroy(this);

    }

    IEnumerator Audio_idle()
    {
        yield return new WaitForSeconds(0.01f);

        GetComponent<AudioSource>().clip = sounds[0];
        GetComponent<AudioSource>().loop = true;
        GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// Loops the kick clip for one second. Afterwards it goes back to the idle loop if the mob has
    /// stopped attacking or has died; otherwise the kick keeps looping. Clearing is_play_audio_kick
    /// lets a later hit start this again.
    /// </summary>
    IEnumerator Audio_kick()
    {
        Debug.Log("Audio_Kick");
        
        GetComponent<AudioSource>().clip = sounds[1];
        
        GetComponent<AudioSource>().loop = true;
        
        GetComponent<AudioSource>().Play();

        yield return new WaitForSeconds(1f);

        if (Attack == false)
        {
            GetComponent<AudioSource>().clip = sounds[0];
            GetComponent<AudioSource>().loop = true;
            GetComponent<AudioSource>().Play();
        }
        else
        {
            if (Dead == true)
            {
                GetComponent<AudioSource>().clip = sounds[0];
                GetComponent<AudioSource>().loop = true;
                GetComponent<AudioSource>().Play();
            }
        }

        is_play_audio_kick = false;
    }
    
    
    /// <summary>
    /// Each Get_Damage method subtracts a fixed amount: pistol 20, shotgun 25, machine gun 40,
    /// knife 20, and head shots 50 or 100. Each starts Die once hp reaches 0. Die sets Dead before
    /// its first wait, so a second hit cannot start it twice. Example: from 100 hp, five body
    /// pistol hits or two pistol head shots reach 0.
    /// </summary>
    public void Get_Damage_Pistol()
    {
        hp -= 20;

        if (hp <= 0 && Dead == false)
        { 
            StartCoroutine(Die());
        }
    }
    
    public void Get_Damage_Pistol_Head()
    {
        hp -= 50;

        if (hp <= 0 && Dead == false)
        { 
            StartCoroutine(Die());
        }
    }

    public void Get_Damage_Shot_Gun()
    {
        hp -= 25;

        if (hp <= 0 && Dead == false)
        {
            StartCoroutine(Die());
        }
    }

    public void Get_Damage_Shot_Gun_Head()
    {
        hp -= 50;
        
        if (hp <= 0 && Dead == false)
        {
            StartCoroutine(Die());
        }

    }

    public void Get_Damage_Machine_Gun()
    {
        hp -= 40;

        if (hp <= 0 && Dead == false)
        { 
            StartCoroutine(Die());
        }
    }

    public void Get_Damage_Machine_Gun_Head()
    {
        hp -= 100;
        
        if (hp <= 0 && Dead == false)
        { 
            StartCoroutine(Die());
        }
    }
    
    
    public void Get_Damage_Knife()
    {
        hp -= 20;
        
        if (hp <= 0 && Dead == false)
        { 
            StartCoroutine(Die());
        }
    }

}
