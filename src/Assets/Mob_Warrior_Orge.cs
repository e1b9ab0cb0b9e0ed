/*
 * Drives a melee enemy that activates when hp drops below hp_max or when player_is_trigger is set,
 * then chases the object named "Player" with a NavMeshAgent. Within 3 units it stops, faces the
 * player and takes 10 hp from them every 0.85 s. The public Get_Damage_* methods lower hp and
 * start either the Get_Damag stagger, which pauses Update through get_damag for 1.25 s, or the Die
 * coroutine. Most clip switches first compare the current clip, so a sound that is already playing
 * is not restarted. The sounds array needs at least three clips: idle, kick and death.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Mob_Warrior_Orge : MonoBehaviour {

	public Transform target;
	public GameObject my_trigger;
	/// <summary>
	/// Agent speed while chasing; restored when the player is 3 or more units away and after a
	/// stagger.
	/// </summary>
	public short speed_step;
	public short speed_run;
	public bool activ;
	public short hp;
	/// <summary>
	/// Compared with hp each frame; any hp below this value activates the mob, and it never
	/// deactivates.
	/// </summary>
	public short hp_max;
	public bool player_is_trigger;
	public bool attack_walk;
	public bool Attack;
	public bool Attack_prik;
	public bool  Fire;
	public AudioClip[] sounds;
	public GameObject blood_canvas;
	public Image blood;
	public bool Dead;
	public bool Created_audio;
	/// <summary>
	/// Guards Audio_kick so that only one runs at a time; it is cleared when the coroutine ends.
	/// </summary>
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
	/// True during a stagger; Update then skips movement and attacks.
	/// </summary>
	public bool get_damag;
	public GameObject []coll_look_ray;
	GameObject go_dont_destroy;

	public Animator anim;
	NavMeshAgent agent;
	/// <summary>
	/// Random delay in seconds before the idle loop first starts, so that mobs do not start their
	/// sounds together.
	/// </summary>
	float rd;

	public float time_fire_w_a = 0.4168f;

	// ПРИК
	public float time = 1;

	public float hitEffectTime = 0.5f;  

	/// <summary>
	/// Requires scene objects named "Dont_destroy", "Audio_sound_manager" and "Player"; if any is
	/// missing, the chained .transform or GetComponent call throws.
	/// </summary>
	void Start () {
		rd = Random.Range(0f, 5f);
		// Доступ к объекту не уничтожающийся при перезагрузки сцены
		go_dont_destroy = GameObject.Find ("Dont_destroy");
		audio_sound_manager =  GameObject.Find ("Audio_sound_manager").transform;
		// Находим игрока
		target = GameObject.Find ("Player").transform;
		// Ставим компоненту навигации Нав
		agent = GetComponent<NavMeshAgent> ();
		// Доступ к компоненте аниматор
		anim = GetComponent<Animator>();
		// Добавляем холст
		blood_canvas = target.gameObject.GetComponent<Player> ().Blood_Canvas;
		// Доступ к изображению холста урона по игроку
		blood = blood_canvas.GetComponent<Image> ();
	}
	
	void Update () {
		
		if (Created_audio == false) {
			rd -= Time.deltaTime;
			if(rd <= 0){
				// Starts the idle clip as a loop only when it is not already set, then marks the
				// countdown as finished.
				if(GetComponent<AudioSource>().clip != sounds[0]){
					 GetComponent<AudioSource>().clip = sounds[0];
					 GetComponent<AudioSource>().loop = true;
					 GetComponent<AudioSource>().Play ();
				}
				Created_audio = true;
			}
		}

//------------------------------ HP ------------------------------
		// Если хп меньше, чем хп_max, то моб активируется
		if (hp < hp_max) {
			// Если не активирован, то активируем моба
			if (!activ) {
				activ = true;
			}
			if (hp <= 0 && !Dead) {
				Dead = true;
				StartCoroutine ( Die ());
			}
		}

//------------------------------ DISTANCE ------------------------------
		
		if (activ || player_is_trigger == true) {			
			if (!Dead & !get_damag) {
				if (!Dead & !Attack & !Attack_prik && anim.name != sounds[0].name) {
					StartCoroutine(Audio_idle());
				}
				// Двигаемся по направлении к игроку
				agent.SetDestination (target.position );
				// Получаем дистанцию
				float dist = Vector3.Distance (target.position, transform.position);

				// A distance of exactly 3 counts as out of range: the hit timer, the animation
				// bools, Attack and the speed are reset.
				if (dist >= 3) {
					
					if(Attack_prik){
						Attack_prik = false;
					}

					if (time != 0.85f) {
						time = 0.85f;
					}

					if (!anim.GetBool ("Walk")) {
						anim.SetBool ("Walk", true);
					}

					if (anim.GetBool ("Prik")) {
						anim.SetBool ("Prik", false);
					}

					
					if(Attack){
						Attack = false;
					}
					if (agent.speed != speed_step) {
						agent.speed = speed_step;
					}
					if(time_fire_w_a != 0.4168f){
						time_fire_w_a = 0.4168f;
					}
				}

				if (dist < 3) {
					 
					// Restores the x and z angles after LookAt, so the mob only turns around its
					// vertical axis.
					Vector3 t = gameObject.transform.localEulerAngles;
					transform.LookAt (target.gameObject.transform.position);
					transform.localEulerAngles = new Vector3 (t.x, transform.localEulerAngles.y, t.z);


					if (!Dead) {
						// Zero speed holds the mob in place even though SetDestination keeps
						// running each frame.
						agent.speed = 0;
						Debug.Log("if (dist <= 2)");
						if (anim.GetBool ("Walk")) {
							anim.SetBool ("Walk", false);                  
						}
						if (!anim.GetBool ("Prik")) {
							
							anim.SetBool ("Prik", true);                  
						}
						if(!Attack_prik){
							Attack_prik = true;
						}

						if (!target.gameObject.GetComponent<Player> ().dead) {

							// Атака оружием (типо битье)
							if(anim.GetBool("Damage")){
								Debug.Log("Attack_prik;");
							}
							// Example: at 50 fps, 0.02 is subtracted per frame, so a hit lands
							// every 42 to 43 frames, each taking 10 hp.
							time -= 1 * Time.deltaTime;
							if(time <= 0){
								
								time = 0.85f;
								// Делаем звук мечем
								if(anim.GetComponent<AudioSource>().clip != sounds[1] && is_play_audio_kick == false){
									is_play_audio_kick = true;
									StartCoroutine(Audio_kick());
								}
									// Кол-во жизни игрока маннт на 10
								target.gameObject.GetComponent<Player> ().hp -= 10;
									// Cтроит экран урона едым путем, без анимации
									blood_canvas.SetActive (true);
									blood_canvas.GetComponent<Blood_canvas> ().hitEffectTime = 2f;
									// Обновляет хп игрока
									target.gameObject.GetComponent<Player> ().Update_UI_Frame ();

									// Setting the player's dead flag stops further hits through
									// the dead check above.
									if (target.gameObject.GetComponent<Player> ().hp <= 0) {
									// Запускает смерть для игрока
									target.gameObject.GetComponent<Player> ().dead = true;
									// Запускает функцию смерти
									target.gameObject.GetComponent<Player> ().Die ();
										// Звук утробы, что бы все тут не было однообразно
										if (GetComponent<AudioSource> ().clip != sounds [0]) {
											GetComponent<AudioSource> ().clip = sounds [0];
										GetComponent<AudioSource> ().loop = true;
										}
									}
							}

						}
							
					}
				}

			}
		}	

		// Clears Walk when the agent has no path or is not moving, so the walk animation does not
		// play on the spot.
		if (activ) {
			if (!agent.hasPath || agent.velocity.sqrMagnitude == 0f) {
				Debug.Log ("Не двигается моб!");
				if (anim.GetBool ("Walk")) {
					anim.SetBool ("Walk", false);
				}
			}
		}
	}

	/// <summary>
	/// Plays the shot sound, waits 0.6252 s, then takes 10 hp only if attack_walk is still true.
	/// </summary>
	IEnumerator Fire_Attack_Walk(){
		Instantiate (ref_audio_shot_gun_fire, transform.position, transform.rotation);
        yield return new WaitForSeconds(0.6252f);

		if (attack_walk == true) {
			Fire = true;

				target.gameObject.GetComponent<Player> ().hp -= 10;
				// Анимация урона по игроку
				blood_canvas.SetActive (true);
				blood_canvas.GetComponent<Blood_canvas> ().hitEffectTime = 2f;
				target.gameObject.GetComponent<Player> ().Update_UI_Frame ();

				if (target.gameObject.GetComponent<Player> ().hp <= 0) {
					// Запускает смерть для игрока
					target.gameObject.GetComponent<Player> ().dead = true;
					// Запускает функцию смерти
					target.gameObject.GetComponent<Player> ().Die ();
					if (GetComponent<AudioSource> ().clip != sounds [0]) {
						GetComponent<AudioSource> ().clip = sounds [0];
						GetComponent<AudioSource> ().loop = true;
					}
				}
			}
	}

	/// <summary>
	/// After 2 s, fires only if the mob is still attacking and alive; Fire is set 0.5 s later
	/// whatever happened.
	/// </summary>
	IEnumerator Fire_Attack(){
		yield return new WaitForSeconds(2f);
		if (Attack && !Dead) {
			Instantiate (ref_audio_shot_gun_fire, transform.position, transform.rotation);
			Instantiate (ref_audio_soldier_hit_02, transform.position, transform.rotation);	
			Instantiate (prefab_bullet, point_create_bullet.position, point_create_bullet.rotation);
		}
		target.gameObject.GetComponent<Player> ().Update_UI_Frame ();
		yield return new WaitForSeconds (0.5f);
		Fire = true;
		if (Attack && target.gameObject.GetComponent<Player> ().hp <= 0) {
			// Запускает смерть для игрока
			target.gameObject.GetComponent<Player> ().dead = true;
			// Запускает функцию смерти
			target.gameObject.GetComponent<Player> ().Die ();
			if(GetComponent<AudioSource>().clip != sounds[0]){
				GetComponent<AudioSource>().clip = sounds[0];
				GetComponent<AudioSource>().loop = true;
			}
		}
	}

	// Функция запускает партиклы огня, когда начинается смертаельная атака
	IEnumerator Fire_Particle(){
		part_fire.SetActive (true);
		yield return new WaitForSeconds(0.35f);
		part_fire.SetActive (false);
	}
	
	/// <summary>
	/// The Dead guard means only the first call does anything; later hits return at once. It counts
	/// the kill, stops the agent and disables the collider and body-part scripts. It then plays one
	/// of two death animations before turning off audio and the animator.
	/// </summary>
	IEnumerator Die(){

		if (Dead == false) {
			if(Idnet.User.LoggedIn()){
				go_dont_destroy.GetComponent<Dont_destroy> ().count_kill++;
				go_dont_destroy.GetComponent<Dont_destroy> ().Count_Kill ();
			}
    		Dead = true;
    		go_dont_destroy.GetComponent<Dont_destroy> ().kill_mobs += 1; 

			// PlayOneShot plays the death sound once; the guard skips it if the death clip is
			// already set.
			if(GetComponent<AudioSource>().clip != sounds[2]){
				GetComponent<AudioSource>().clip = sounds[2];
				GetComponent<AudioSource>().loop = false;
				GetComponent<AudioSource>().PlayOneShot (sounds [2]);
			}
				
			 GetComponent<NavMeshAgent> ().Stop ();

			if (anim.GetBool ("Walk")) {
				anim.SetBool ("Walk", false);
			}
			if (anim.GetBool ("Prik")) {
				anim.SetBool ("Prik", false);
			}
			if (anim.GetBool ("Damage")) {
				anim.SetBool ("Damage", false);
			} 
			GetComponent<BoxCollider> ().enabled = false;
			for (int i = 0; i < part_body.Length; i++) {
				part_body [i].GetComponent<Mob_part_body> ().enabled = false;
			}
			for (int i = 0; i < coll_look_ray.Length; i++) {
				Destroy (coll_look_ray [i]);
			}
		
			// Random.Range(1, 3) on integers yields 1 or 2, so each death animation has even odds;
			// they last 2.25 s and 2.292 s.
			var rd = Random.Range (1,3);

			if (rd == 1) {
				anim.SetBool ("Dead", true);
				yield return new WaitForSeconds (2.25f);
				GetComponent<AudioSource> ().enabled = false;
				GetComponent<Animator> ().enabled = false;
				// Removes only this script; the mob's body remains in the scene.
				Destroy (this);
			}
			if (rd == 2) {
				anim.SetBool ("Dead2", true);
				yield return new WaitForSeconds (2.292f);
				GetComponent<AudioSource> ().enabled = false;
				GetComponent<Animator> ().enabled = false;
				Destroy (this);
			}
		}
	}

	/// <summary>
	/// Update may start this on many frames; the clip check keeps the idle loop from restarting.
	/// </summary>
	IEnumerator Audio_idle(){
		
		yield return new WaitForSeconds (0.01f);
		if(GetComponent<AudioSource>().clip != sounds[0]){
			GetComponent<AudioSource>().clip = sounds[0]; 
			GetComponent<AudioSource>().loop = true;
			GetComponent<AudioSource>().Play();
		}
	}

	/// <summary>
	/// Loops the kick clip for 1 s, then returns to idle if Attack is false or the mob has died.
	/// </summary>
	IEnumerator Audio_kick(){
		Debug.Log ("Audio_Kick");
		if(GetComponent<AudioSource>().clip != sounds[1]){
		GetComponent<AudioSource>().clip = sounds[1];
		GetComponent<AudioSource>().loop = true;
		GetComponent<AudioSource>().Play();
		}
		yield return new WaitForSeconds(1f);
		if(Attack == false){
			if(GetComponent<AudioSource>().clip != sounds[0]){
				GetComponent<AudioSource>().clip = sounds[0];
				GetComponent<AudioSource>().loop = true;
				GetComponent<AudioSource>().Play();
			}
		}else if(Dead){
			if(GetComponent<AudioSource>().clip != sounds[0]){
				GetComponent<AudioSource>().clip = sounds[0];
				GetComponent<AudioSource>().loop = true;
				GetComponent<AudioSource>().Play();
			}
		}
		is_play_audio_kick = false;
	}
	
	/// <summary>
	/// Freezes the mob for 1.25 s with the Damage animation and clears the Walk, Run and Prik
	/// bools. If it died meanwhile it exits early with get_damag still set, so Update stays idle.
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
		if (anim.GetBool ("Run")) {
			anim.SetBool ("Run", false);                  
		}
		if (anim.GetBool ("Prik")) {
			anim.SetBool ("Prik", false);                  
		}
		if (!anim.GetBool ("Damage")) {
			anim.SetBool ("Damage", true);                  
		}
		agent.speed = 0;
		yield return new WaitForSeconds(1.25f);
		if (Dead) {
			yield break;
		}
		agent.speed = speed_step;
		if(anim.GetBool("Damage")){
			anim.SetBool ("Damage", false);
		}

		if(GetComponent<AudioSource>().clip != sounds[0]){
			GetComponent<AudioSource>().clip = sounds[0];
			GetComponent<AudioSource>().loop = true;
			GetComponent<AudioSource>().Play();
		}
		get_damag = false;
	}


	/// <summary>
	/// Takes 20 hp; Random.Range(1, 6) yields 1 to 5, so one surviving hit in five staggers. For
	/// example, hp 60 drops to 40.
	/// </summary>
	public void Get_Damage_Pistol(){
		hp -= 20;
		if (hp > 0) {
			var rd = Random.Range (1, 6);

			if (rd == 1) {
				StartCoroutine(Get_Damag ());
			}
		}

		if(hp <= 0){
			StartCoroutine(Die ());
		}
	
	}

	/// <summary>
	/// Head hits take 50 hp and always stagger a mob that survives.
	/// </summary>
	public void Get_Damage_Pistol_Head(){
		hp -= 50;
		if (hp > 0) {
			StartCoroutine(Get_Damag ());
		}

		if(hp <= 0){
			StartCoroutine(Die ());
		}
	}

	/// <summary>
	/// Takes 40 hp; half of the surviving hits stagger, since rd is 1 or 2.
	/// </summary>
	public void Get_Damage_Machine_Gun(){
		hp -= 40;

		if (hp > 0) {
			var rd = Random.Range (1, 3);

			if (rd == 1) {
				StartCoroutine (Get_Damag ());
			}
		}
			

		if(hp <= 0){
			StartCoroutine(Die ());
		}
	}

	/// <summary>
	/// Takes 100 hp, so any mob at or below 100 dies from one hit.
	/// </summary>
	public void Get_Damage_Machine_Gun_Head(){
		hp -= 100;
		if (hp > 0) {
			StartCoroutine (Get_Damag ());
		}

		if(hp <= 0){
			StartCoroutine(Die ());
		}
	}

	/// <summary>
	/// Takes 25 hp and always staggers if the mob survives.
	/// </summary>
	public void Get_Damage_Shot_Gun(){
		hp -= 25;
		if (hp > 0) {
			StartCoroutine (Get_Damag ());
		}

		if(hp <= 0){
			StartCoroutine(Die ());
		}
	}

	public void Get_Damage_Shot_Gun_Head(){
		hp -= 50;
		if (hp > 0) {
			StartCoroutine (Get_Damag ());
		}

		if(hp <= 0){
			StartCoroutine(Die ());
		}
	}

	/// <summary>
	/// Takes 20 hp and always staggers if the mob survives.
	/// </summary>
	public void Get_Damage_Knife(){
			hp -= 20;
			if (hp > 0) {
				StartCoroutine (Get_Damag ());
			}
		
		if(hp <= 0){
			StartCoroutine(Die ());
		}
	}
}
