/*
 * Drives an enemy that chases the object named Player with a NavMeshAgent and picks its behaviour
 * each frame from the distance: it runs beyond 10 units, walks and fires between 6 and 10, stands
 * and fires between 2 and 6, and strikes in melee at 2 or closer. Update reads and writes animator
 * bools and the Fire, Attack, attack_walk and get_damag flags. The shot, stagger and audio
 * coroutines also set these flags, so a new shot waits until the last one re-arms Fire, and a
 * stagger pauses the AI. The public Get_Damage_ methods lower hp and start either a stagger or
 * Die.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Mob_Fire_Shot_Gun : MonoBehaviour {

	public Transform target;
	public GameObject my_trigger;

	public short speed_step;

	public bool activ;

	/// <summary>
	/// Countdown before each shot while walking and firing; 0.4168 is the reset value that Update
	/// and the shot branch write back.
	/// </summary>
	public float time_fire_w_a = 0.4168f;

	/// <summary>
	/// Melee timer: the first strike comes after 1 s in range, then one every 0.8 s; Update resets
	/// it to 1 once the distance reaches 2.
	/// </summary>
	public float time = 1f;
	public float hitEffectTime = 0.5f;

	public short hp;
	public byte hp_max;

	public bool player_is_trigger;

	public bool attack_walk;

	public bool Attack;
	public bool Attack_prik;
	public bool Fire;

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

	public bool get_damag;

	public GameObject[] coll_look_ray;

	public Animator anim;
	 NavMeshAgent agent;
	 float rnd;
	void Start () {
		// Random 0–5 s delay before the first idle sound, counted down in Update.
		rnd = Random.Range(0f, 5f);
		// Both lookups by name run once; the rays in Update are aimed at the position of the
		// Audio_sound_manager object, not at target.
		audio_sound_manager = GameObject.Find ("Audio_sound_manager").transform;
		target = GameObject.Find ("Player").transform;

		agent = GetComponent<NavMeshAgent> ();
		anim = GetComponent<Animator>();
	}


	void Update () {
		// Plays sounds[0] once when the random delay runs out; Created_audio keeps it from
		// restarting.
		if (!Created_audio) {

			rnd -= Time.deltaTime;
			if (rnd <= 0) {
				GetComponent<AudioSource>().clip = sounds[0];
				GetComponent<AudioSource>().Play ();
				Created_audio = true;
			}
		}
			// Any hp below hp_max, that is any damage taken, switches the mob to active even if
			// the player never entered its trigger.
			if (hp < hp_max) {
				if (!activ) {
					activ = true;
				}

				if (hp <= 0 & !Dead) {
					Dead = true;
					StartCoroutine(Die ());
				}
			
		}
		// The AI runs only when the mob is active or triggered, and is paused while it is dead or
		// while the Get_Damag stagger plays.
		if ((activ|player_is_trigger)) {
			if (!Dead & !get_damag) {

					// Restarts the looping idle sound whenever another clip (kick or death) was
					// left on the AudioSource and no attack is running.
					if (!Dead & !Attack & !Attack_prik & GetComponent<AudioSource>().clip != sounds[0]) {
						StartCoroutine (Audio_idle ());
					Debug.Log ("StartCoroutine(Audio_idle())");
				}
					agent.SetDestination (target.position);
					float dist = Vector3.Distance (target.position, transform.position);

					// The bands use strict comparisons, so at exactly 10 or exactly 6 none of the
					// first three matches and the previous frame's speed and animator bools stay.
					if (dist > 10) {
						if (!anim.GetBool ("Walk")) {
							anim.SetBool ("Walk", true);
						}
						if (anim.GetBool ("Attack")) {
							anim.SetBool ("Attack", false);
						}
						if (anim.GetBool ("Walk&Attack")) {
							anim.SetBool ("Walk&Attack", false);
						}
						if (Attack != false) {
							Attack = false;
						}
						attack_walk = false;
						if (agent.speed != speed_step) {
							agent.speed = speed_step;
						}
						// Resetting the walk-fire countdown here means the first shot after
						// entering the 6–10 band waits the full 0.4168 s.
						if (time_fire_w_a != 0.4168f) {
							time_fire_w_a = 0.4168f;
						}


					}
					// Walk-and-fire band: slows to speed 1 and sets attack_walk, which
					// Fire_Attack_Walk checks before it deals damage.
					if (dist < 10 & dist > 6 & !Dead) {
						if (agent.speed != 1f) {
							agent.speed = 1f;
						}
						if (attack_walk != true) {
							attack_walk = true;
						}
						RaycastHit hit;

						Vector3 forward = ray_c.TransformDirection (audio_sound_manager.position - (ray_c.position));
						Ray r = new Ray (ray_c.position, audio_sound_manager.position - (ray_c.position));
						// Only a ray whose first hit is an object named Player counts as line of
						// sight; anything else makes the mob walk on without firing.
						if (Physics.Raycast (ray_c.position, audio_sound_manager.position - (ray_c.position), out hit)) {
							Vector3 dir = ray_c.TransformDirection (audio_sound_manager.position - ray_c.position) * 10f;
							Debug.DrawRay (ray_c.position, audio_sound_manager.position - (ray_c.position), Color.green);


							if ((hit.transform).name == "Player") {


								Debug.Log ("Моб идёт и атакует!");

							if (anim.GetBool ("Walk") != false) {
									anim.SetBool ("Walk", false);
								}


								if (anim.GetBool ("Walk&Attack") != true) {
									anim.SetBool ("Walk&Attack", true);
								}

								if (anim.GetBool ("Attack")) {
									anim.SetBool ("Attack", false);
								}

								if (anim.GetBool ("Prik")) {
									anim.SetBool ("Prik", false);
								}

								// Fire is the re-arm flag: it is cleared here when a shot starts
								// and set again by Fire_Attack_Walk after 0.6252 s, and only then
								// does this 0.4168 s countdown run, so shots are at least about
								// 1.04 s apart.
								if (Fire) {
									time_fire_w_a -= 1f * Time.deltaTime;
									if (time_fire_w_a <= 0) {
										StartCoroutine (Fire_Attack_Walk ());
										StartCoroutine (Fire_Particle ());
										Fire = false;
										time_fire_w_a = 0.4168f;
									}
								}





							}

							if ((hit.transform).name != "Player") {
								attack_walk = false;
								if (anim.GetBool ("Walk&Attack") != false) {
									anim.SetBool ("Walk&Attack", false);
								}
								if (anim.GetBool ("Walk") != true) {
									anim.SetBool ("Walk", true);
								}
								if (anim.GetBool ("Prik")) {
									anim.SetBool ("Prik", false);
								}
							}

						}

					}

					// Stand-and-fire band: sets Attack, which Fire_Attack and Audio_kick read, and
					// resets the walk-fire countdown.
					if (dist < 6 & dist > 2 & !Dead) {
						if (Attack != true) {
							Attack = true;
						}
						attack_walk = false;
						if (time_fire_w_a != 0.4168f) {
							time_fire_w_a = 0.4168f;
						}
						RaycastHit hit;

						Vector3 forward = ray_c.TransformDirection (audio_sound_manager.position - (ray_c.position));
						Ray r = new Ray (ray_c.position, audio_sound_manager.position - (ray_c.position));
						if (Physics.Raycast (ray_c.position, audio_sound_manager.position - (ray_c.position), out hit)) {
							Vector3 dir = ray_c.TransformDirection (audio_sound_manager.position - ray_c.position) * 10f;
							Debug.DrawRay (ray_c.position, audio_sound_manager.position - (ray_c.position), Color.green);


							if ((hit.transform).name == "Player") {

							// With line of sight the agent stops, and each shot fires as soon as
							// Fire_Attack re-arms Fire 0.417 s after the previous one.
							agent.speed = 0f;
								if (anim.GetBool ("Walk&Attack") != false) {
									anim.SetBool ("Walk&Attack", false);
								}
							if (anim.GetBool ("Walk") != false) {
									anim.SetBool ("Walk", false);
								}

							if (anim.GetBool ("Attack") != true) {
									anim.SetBool ("Attack", true);
								}

								if (anim.GetBool ("Prik")) {
									anim.SetBool ("Prik", false);
								}
								if (Fire) {
									StartCoroutine (Fire_Attack ());
									StartCoroutine (Fire_Particle ());
									Fire = false;
								}





							}

							// With the line of sight blocked, the mob keeps approaching at speed 1
							// with the Walk animation.
							if ((hit.transform).name != "Player") {
							agent.speed = 1f;
							if (anim.GetBool ("Attack") != false) {
									anim.SetBool ("Attack", false);
								}
							if (anim.GetBool ("Walk") != true) {
									anim.SetBool ("Walk", true);
								}
								if (anim.GetBool ("Walk&Attack")) {
									anim.SetBool ("Walk&Attack", false);
								}
							if (anim.GetBool ("Prik")) {
									anim.SetBool ("Prik", false);
								}

							}

						}

					}

					// Below 3 the mob turns to face the player about the vertical axis only: the x
					// and z angles saved before LookAt are written back.
					if (dist < 3) {

						Vector3 angles = transform.localEulerAngles;
						transform.LookAt (target.transform.position);
						transform.localEulerAngles = new Vector3 (angles.x, transform.localEulerAngles.y, angles.z);
						// At 2 or closer the agent stops and Prik replaces the other movement and
						// attack animations.
						if (dist <= 2 & !Dead) {
							agent.speed = 0;
						Debug.Log ("if (dist <= 2)");
							if (anim.GetBool ("Walk")) {
								anim.SetBool ("Walk", false);
							}

							if (anim.GetBool ("Walk&Attack") != false) {
								anim.SetBool ("Walk&Attack", false);
							}

						if (!anim.GetBool ("Prik")) {
								anim.SetBool ("Prik", true);
							}

						if (anim.GetBool ("Attack")) {
								anim.SetBool ("Attack", false);
							}

						
							Attack_prik = true;

						// Each time the timer runs out the player loses 10 hp, first after 1 s and
						// then every 0.8 s while the mob stays within 2.
						if (!target.gameObject.GetComponent<Player> ().dead & Attack_prik) {
							Debug.Log("Attack_prik;");
							time -= 1f * Time.deltaTime;
							if (time <= 0) {
								time = 0.8f;
							
								// is_play_audio_kick stops a second kick sound from starting
								// before the 1 s loop in Audio_kick ends.
								if ( (anim.GetComponent<AudioSource>()).clip != sounds[1] & !is_play_audio_kick) {
									is_play_audio_kick = true;
								StartCoroutine(Audio_kick ());
							}
								target.gameObject.GetComponent<Player> ().hp -= 10;

								blood_canvas.SetActive (true);
								blood_canvas.GetComponent<Blood_canvas> ().hitEffectTime = 2f;


								target.gameObject.GetComponent<Player> ().Update_UI_Frame ();
								// When the player's hp reaches 0, the mob marks the player dead,
								// calls Die on the player and puts the idle clip back on its own
								// AudioSource.
								if (target.gameObject.GetComponent<Player> ().hp <= 0) {
									target.gameObject.GetComponent<Player> ().dead = true;
									target.gameObject.GetComponent<Player> ().Die ();
									
								GetComponent<AudioSource>().clip = sounds [0];
								}
							}
						}


					}


					// Leaving melee range restores the 1 s delay, so the next approach waits a
					// full second before its first strike.
					float dist_c = Vector3.Distance (target.position, transform.position);
						if (dist_c >= 2f & time != 1f) {
							time = 1f;
						}




					}
				}

			}

		if ((activ)) {
			// Clears Walk when the agent has no path or is standing still, so no walk cycle plays
			// in place.
			if (!(agent.hasPath) || agent.velocity.sqrMagnitude == 0f) {
				Debug.Log ("Не двигается моб!");
				if (anim.GetBool ("Walk") != false) {
					anim.SetBool ("Walk", false);
				}
			
			}
		}
	}
	/// <summary>
	/// Walk-and-fire shot: spawns the shot sound at once; after 0.6252 s it deals 10 damage and
	/// re-arms Fire only if the mob is still in the walk-fire band, otherwise no damage is dealt.
	/// </summary>
	IEnumerator Fire_Attack_Walk(){
		Instantiate (ref_audio_shot_gun_fire,transform.position,transform.rotation);

		yield return new WaitForSeconds (0.6252f);
		if (attack_walk) {
			Fire = true;
					target.gameObject.GetComponent<Player>().hp -= 10;

					blood_canvas.SetActive(true);
					blood_canvas.GetComponent<Blood_canvas>().hitEffectTime = 2f;


					target.gameObject.GetComponent<Player>().Update_UI_Frame ();
					if (target.gameObject.GetComponent<Player>().hp <= 0) {
						target.gameObject.GetComponent<Player>().dead = true;
						target.gameObject.GetComponent<Player>().Die ();
					GetComponent<AudioSource>().clip = sounds[0];
					}
				}



	}
	/// <summary>
	/// Standing shot: the shot and hit sounds and 10 damage are applied at once; after 0.417 s Fire
	/// is re-armed only while Attack is still set, and only in that case is the player's death
	/// checked.
	/// </summary>
	IEnumerator Fire_Attack(){
		Instantiate (ref_audio_shot_gun_fire,transform.position,transform.rotation);
		Instantiate (ref_audio_soldier_hit_02,transform.position,transform.rotation);
				target.gameObject.GetComponent<Player>().hp -= 10;

				blood_canvas.SetActive(true);
				blood_canvas.GetComponent<Blood_canvas>().hitEffectTime = 2f;

		target.gameObject.GetComponent<Player>().Update_UI_Frame ();

		yield return new WaitForSeconds (0.417f);
		if (Attack) {
			Fire = true;
				if (target.gameObject.GetComponent<Player>().hp <= 0) {
						target.gameObject.GetComponent<Player>().dead = true;
						target.gameObject.GetComponent<Player>().Die ();
						GetComponent<AudioSource>().clip = sounds [0];
					}
				}
				



	}
	/// <summary>
	/// Shows the muzzle particle object for 0.35 s.
	/// </summary>
	IEnumerator Fire_Particle(){
		part_fire.SetActive (true);
		yield return new WaitForSeconds (0.35f);
		part_fire.SetActive (false);
	}


	/// <summary>
	/// Runs its body once per mob because Dead is checked and set first; it stops the agent, clears
	/// the animator bools, disables the collider and body-part hit scripts, and destroys the
	/// look-ray objects before the death animation.
	/// </summary>
	IEnumerator Die(){
		if (!Dead) {
			Dead = true;

			GetComponent<AudioSource>().clip = sounds[2];
			GetComponent<AudioSource>().loop = false;
			GetComponent<AudioSource>().PlayOneShot(sounds[2]);
			my_trigger.SetActive (false);
			GetComponent<NavMeshAgent> ().Stop ();
		if (anim.GetBool ("Walk")) {
			anim.SetBool ("Walk", false);
		}
		if (anim.GetBool ("Prik")) {
				anim.SetBool ("Prik", false);
			}

		if (anim.GetBool ("Walk&Attack")) {
			anim.SetBool ("Walk&Attack", false);
		}

		if (anim.GetBool ("Attack")) {
			anim.SetBool ("Attack", false);
		}
		if (anim.GetBool ("Damage1")) {
			anim.SetBool ("Damage1", false);
		}
		GetComponent<BoxCollider> ().enabled = false;
		for (int i = 0; i < part_body.Length; i++) {
			
				part_body [i].GetComponent<Mob_part_body> ().enabled = false;
			}
		

		for (int i = 0; i < coll_look_ray.Length; i++) {
			
				Destroy(coll_look_ray[i]);
			}

			// Random.Range with int arguments excludes the upper bound, so rd is 1 or 2, which
			// picks one of two death animations with equal chance.
			int rd = Random.Range (1, 3);
			if (rd == 1) {
				anim.SetBool ("Dead", true);
				// Waits for the chosen animation, then disables audio and animator and removes
				// only this component, leaving the body in the scene.
				yield return new WaitForSeconds(1.667f);
				GetComponent<AudioSource>().enabled = false;
				GetComponent<Animator>().enabled = false;
			Destroy (this);


			}
			if (rd == 2) {
				anim.SetBool ("Dead2", true);
				yield return new WaitForSeconds(2.917f);
				GetComponent<AudioSource>().enabled = false;
				GetComponent<Animator>().enabled = false;
			Destroy (this);

			}
			
		


		}
	}
	/// <summary>
	/// Loops sounds[0] after a 0.01 s wait; during that wait the clip is still not sounds[0], so
	/// Update may start more of these, and each ends the same way.
	/// </summary>
	IEnumerator Audio_idle(){
		yield return new WaitForSeconds (0.01f);
		GetComponent<AudioSource>().clip = sounds[0];
		GetComponent<AudioSource>().loop = true;
		GetComponent<AudioSource>().Play ();
	}
	/// <summary>
	/// Loops the kick clip for 1 s, then goes back to the idle loop if the mob is no longer
	/// attacking or is dead, and clears is_play_audio_kick so Update can start it again.
	/// </summary>
	IEnumerator Audio_kick(){
		Debug.Log ("Audio_Kick");
		GetComponent<AudioSource>().clip = sounds[1];
		GetComponent<AudioSource>().loop = true;
		GetComponent<AudioSource>().Play ();
		yield return new WaitForSeconds (1f);
			if (!Attack) {
			GetComponent<AudioSource>().clip = sounds[0];
			GetComponent<AudioSource>().loop = true;
			GetComponent<AudioSource>().Play ();
			} else if (Dead) {
			GetComponent<AudioSource>().clip = sounds[0];
			GetComponent<AudioSource>().loop = true;
			GetComponent<AudioSource>().Play ();
		}
		is_play_audio_kick = false;
		
	}


	/// <summary>
	/// Stagger: setting get_damag makes Update skip all movement and attacks while Damage1 plays
	/// for 1.458 s.
	/// </summary>
	IEnumerator Get_Damag(){
		Debug.Log ("Моб получает урон");
		get_damag = true;
		if (!Attack) {
				Attack = true;
			}
		if (anim.GetBool ("Walk")) {
				anim.SetBool ("Walk", false);
			}
		if (anim.GetBool ("Prik")) {
				anim.SetBool ("Prik", false);
			}

		if (anim.GetBool ("Walk&Attack")) {
				anim.SetBool ("Walk&Attack", false);
			}

		if (anim.GetBool ("Attack")) {
				anim.SetBool ("Attack", false);
			}
		if (!anim.GetBool ("Damage1")) {
				anim.SetBool ("Damage1", true);
			}

		yield return new WaitForSeconds (1.458f);
		// If the mob died during the stagger, get_damag stays set and the idle audio is not
		// restored, which leaves the death sound in place.
		if (Dead) {
			yield break;
		}
				if (anim.GetBool ("Damage1")) {
					anim.SetBool ("Damage1", false);
				}

		GetComponent<AudioSource>().clip = sounds[0];
		GetComponent<AudioSource>().loop = true;
		GetComponent<AudioSource>().Play ();


		get_damag = false;

	
	}





	/// <summary>
	/// Each hit method subtracts a fixed amount and then either staggers the mob or starts Die; a
	/// pistol body hit does 20 damage and staggers with a 1 in 5 chance, since Random.Range(1, 6)
	/// yields 1 to 5.
	/// </summary>
	public void Get_Damage_Pistol(){
		hp -= 20;
		if (hp > 0) {
			int rd = Random.Range (1, 6);
			if (rd == 1) {
				StartCoroutine (Get_Damag ());
			}
		}

		// Hits after death start Die again, but its Dead check makes those calls do nothing.
		if (hp <= 0) {
			
			StartCoroutine (Die ());
		}
	}
	/// <summary>
	/// Pistol head: 50 damage and always a stagger; for example hp 100 drops to 50 and staggers,
	/// then a second head shot drops it to 0 and starts Die.
	/// </summary>
	public void Get_Damage_Pistol_Head(){
		hp -= 50;

		if (hp > 0) {
			
				StartCoroutine (Get_Damag ());

		}


		if (hp <= 0) {
			StartCoroutine (Die ());
		}
	}
	/// <summary>
	/// Machine gun body: 40 damage, and a stagger when rd is 1 out of 1 or 2, a 1 in 2 chance.
	/// </summary>
	public void Get_Damage_Machine_Gun(){
		hp -= 40;
		if (hp > 0) {
			int rd = Random.Range (1, 3);
			if (rd == 1) {
				StartCoroutine (Get_Damag ());
			}
		}
		if (hp <= 0) {
			StartCoroutine (Die ());
		}
	}
	/// <summary>
	/// Machine gun head: 100 damage, always staggering the mob if it survives.
	/// </summary>
	public void Get_Damage_Machine_Gun_Head(){
		hp -= 100;
		if (hp > 0) {
			
				StartCoroutine (Get_Damag ());
		
		}
		if (hp <= 0) {
			StartCoroutine (Die ());
		}
	}
	/// <summary>
	/// Shotgun hits (25 body, 50 head) and knife hits (20) always stagger a surviving mob.
	/// </summary>
	public void Get_Damage_Shot_Gun(){
		hp -= 25;
		if (hp > 0) {
			
				StartCoroutine (Get_Damag ());
			
		}

		if (hp <= 0) {
			StartCoroutine (Die ());
		}
	}
	public void Get_Damage_Shot_Gun_Head(){
		hp -= 50;
		if (hp > 0) {
			
				StartCoroutine (Get_Damag ());
			
		}

		if (hp <= 0) {
			StartCoroutine (Die ());
		}
	}
	public void Get_Damage_Knife(){
		hp -= 20;

		if (hp > 0) {
			
				StartCoroutine (Get_Damag ());
		
		}

		if (hp <= 0) {
			StartCoroutine (Die ());
		}
	}
}
