/*
 * Drives one enemy that chases the player with a NavMeshAgent once it is wounded or its
 * player_is_trigger flag is set, and picks its behaviour each frame by distance: it walks when
 * farther than 6 units, shoots from 3 to 6 units when a ray reaches the object named Player, and
 * attacks in melee on a timer within 3 units. Public weapon hit methods subtract hp, then start
 * either a short stagger coroutine or the death coroutine. Update and the coroutines share the
 * Dead, Attack, Fire and get_damag flags and one AudioSource, whose current clip is compared with
 * entries of sounds so the same clip is not restarted. The hit methods and Update rely on the
 * references Start fills by finding objects by name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Mob_Iguana : MonoBehaviour
{
    /// <summary>
    /// Overwritten in Start with the transform of the object named Player, so any value set in the
    /// inspector is lost.
    /// </summary>
    public Transform target;
    /// <summary>
    /// Deactivated in Die.
    /// </summary>
    public GameObject my_trigger;

    /// <summary>
    /// Agent speed restored after the agent has been stopped. The short is widened to float when
    /// assigned.
    /// </summary>
    public short speed_step;

    /// <summary>
    /// Set true by Update once hp falls below hp_max. Nothing here sets it back, so pursuit
    /// continues after that.
    /// </summary>
    public bool activ = false;

    public short hp;
    /// <summary>
    /// A byte, so it caps at 255. Any damage that takes hp under it activates the mob.
    /// </summary>
    public byte hp_max;

    //если игрок попал в триггер
    public bool player_is_trigger = false;


    //Atack
    public bool attack_walk = false;  //Атака пока движемся
    /// <summary>
    /// Set in the 3 to 6 unit band and by Get_Damag, and cleared only beyond 6 units. Fire_Attack
    /// and Audio_kick read it after their waits.
    /// </summary>
    public bool Attack = false;  //Атака когда стоим на месте
    /// <summary>
    /// True while within 3 units; cleared again in the 3 to 6 unit band.
    /// </summary>
    public bool Attack_prik = false;

    /// <summary>
    /// Gates starting a shooting volley. Update clears it when it starts Fire_Attack. Only
    /// Fire_Attack and Fire_Attack_Walk set it true here, and it starts false.
    /// </summary>
    public bool Fire = false;

    [Header("Audio")]
    public AudioClip[] sounds;
    /// <summary>
    /// Taken from the Player component in Start and activated on each hit the player takes.
    /// </summary>
    private GameObject blood_canvas;  //create canvas blood
    private Image blood;  // image
    public bool Dead = false;  //если умер моб
    /// <summary>
    /// One-shot latch so the first idle clip plays only once, after the random delay.
    /// </summary>
    public bool Created_audio = false;
    /// <summary>
    /// Keeps melee hits from starting overlapping Audio_kick coroutines. Audio_kick clears it when
    /// it ends.
    /// </summary>
    public bool is_play_audio_kick = false;
    public bool is_play_audio_idle = false;

    public GameObject[] part_body;

    /// <summary>
    /// Origin of the line-of-sight ray used in the shooting band.
    /// </summary>
    public Transform ray_c;  //Точка откуда выходит луч

    /// <summary>
    /// Its position, not the target's, is the point the shooting ray is cast toward.
    /// </summary>
    private Transform audio_sound_manager;  //Audio_sound_manager

    public float hitEffectTime = 0.5f;  //время до исчезания

    /// <summary>
    /// Both references are instantiated at the mob's position as shot sound objects in Fire_Attack.
    /// </summary>
    public Transform ref_audio_shot_gun_fire;
    public Transform ref_audio_soldier_hit_02;

    /// <summary>
    /// Shown for 0.35 s per volley by Fire_Particle.
    /// </summary>
    public GameObject part_fire;
    public GameObject prefab_bullet;
    public Transform point_create_bullet;

    /// <summary>
    /// Melee countdown. It starts at 1 s, is reset to 0.8 s after each hit, and goes back to 1 s
    /// once the player is beyond 3 units.
    /// </summary>
    public float time = 1f;

    /// <summary>
    /// While true, Update skips all chasing and attacking.
    /// </summary>
    public bool get_damag = false;

    public float time_fire_w_a = 0.4168f;

    //отключаем после смерти моба!
    public GameObject[] coll_look_ray;

    private GameObject go_dont_destroy;

    //Анимация события
    public Animator anim;
    //NavMeshAgent - отвечает за обновление преследования цели
    NavMeshAgent agent;
    /// <summary>
    /// Random delay before the first idle sound.
    /// </summary>
    float time_idle;

    void Start()
    {
        // The float overload of Random.Range can return both ends, so the delay is 0 to 5 s
        // inclusive.
        time_idle = Random.Range(0f, 5f);
        go_dont_destroy = GameObject.Find("Dont_destroy");

        audio_sound_manager = GameObject.Find("Audio_sound_manager").transform;

        // GameObject.Find returns null when no active object has that name, so a missing Player
        // makes this line throw, and the same holds for the two lookups above.
        target = GameObject.Find("Player").transform;

        agent = GetComponent<NavMeshAgent>(); //получение компонента NavMeshAgent, отвечающего за перемещение!

        anim = GetComponent<Animator>();  // кэширование компонента

        // The Player object must carry a Player component with Blood_Canvas set, which in turn
        // needs an Image.
        blood_canvas = target.gameObject.GetComponent<Player>().Blood_Canvas;
        blood = blood_canvas.GetComponent<Image>();  // image
    }

    void Update()
    {
        //Запускаем звук idle с перерывом 0/5 секунд
        if (!Created_audio)
        {
            // Counts down only until the latch below is set.
            time_idle -= Time.deltaTime;
            if (time_idle <= 0f)
            {
                if (!Dead)
                {
                    // Compares clips so an idle loop that is already set is not restarted.
                    if (GetComponent<AudioSource>().clip != sounds[0])
                    {
                        GetComponent<AudioSource>().clip = sounds[0];
                        GetComponent<AudioSource>().Play();
                    }
                    Created_audio = true;
                }
            }
        }


        //Когда получили урон активируем моба
        if (hp < hp_max)
        {
            // Any damage below hp_max switches on pursuit even when the player never entered the
            // trigger.
            if (!activ)
            {
                activ = true;
            }
            //Чтобы не запускалась анимация смерти 2М раза!
            if (hp <= 0 && !Dead)
            {
                // The Dead latch keeps this branch from firing again on later frames.
                Dead = true;

                //Моб умер!

                StartCoroutine(Die());
            }
        }

        //Двигаемся
        if (activ || player_is_trigger)
        {
            // A stagger from Get_Damag pauses all movement and attack logic until it finishes.
            if (!Dead && !get_damag)
            {
                //Чтобы не вернулся к idle!
                if (!Dead & !Attack & !Attack_prik && anim.name != sounds[0].name)
                {
                    // Runs every frame while the mob is not attacking. Each coroutine waits 0.01 s
                    // and changes the clip only when it is not already sounds[0].
                    StartCoroutine(Audio_idle());
                }

                // Recomputed every frame so the path follows a moving player.
                agent.SetDestination(target.position);  //Следит -  преследует

                //Дистанция между этим объектом и целью
                float distance = Vector3.Distance(target.position, transform.position);

                // Bands: beyond 6 walk, from 3 up to but not including 6 shoot, within 3 melee. At
                // exactly 3, both the shooting and the melee blocks run in the same frame. For
                // example, at 4.5 only the shooting block runs, and at 2.0 only the melee block
                // runs.
                if (distance > 6f)
                {
                    if (!anim.GetBool("Walk"))
                    {
                        anim.SetBool("Walk", true);
                    }

                    // Leaving the shooting band clears attack state so walking resumes at full
                    // speed.
                    if (anim.GetBool("Attack"))
                    {
                        anim.SetBool("Attack", false);
                    }

                    if (Attack)
                    {
                        Attack = false;
                    }

                    //Восстанавливаем после атаки
                    if (agent.speed != speed_step)
                    {
                        agent.speed = speed_step;
                    }

                    if (time_fire_w_a != 0.4168f)
                    {
                        time_fire_w_a = 0.4168f;
                    }
                }

                //если дистанция меньше чем 6 то мы атакуем
                if (distance < 6 & distance >= 3 && !Dead)
                {
                    if (!Attack)
                    {
                        Attack = true;
                    }

                    if (Attack_prik)
                    {
                        Attack_prik = false;
                    }

                    if (time_fire_w_a != 0.4168f)
                    {
                        time_fire_w_a = 0.4168f;
                    }

                    //Пуск лучей, если попали в игрока - атакуем если нету, то идем через точку
                    RaycastHit hit;

                    // If the ray hits nothing, neither branch runs and agent speed keeps whatever
                    // value it had.
                    if (Physics.Raycast(ray_c.position, audio_sound_manager.position - ray_c.position, out hit))
                    {
                        // The name of the hit transform decides the branch. A clear line to the
                        // object named Player stops the mob to shoot; any other collider sends it
                        // on along the navigation path.
                        Debug.DrawRay(ray_c.position, audio_sound_manager.position - ray_c.position, Color.green);

                        //Если луч в игроке
                        if (hit.transform.name == "Player")
                        {
                            //НЕ НАДО ОСТАНАВЛИВАТЬ МОБА - ОН просто будет атаковать!
                            agent.speed = 0;

                            // With line of sight, the mob stands still and switches the animator
                            // from Walk to Attack.
                            if (anim.GetBool("Walk"))
                            {
                                anim.SetBool("Walk", false);
                            }

                            //Вызываем анимацию атаки
                            if (!anim.GetBool("Attack"))
                            {
                                anim.SetBool("Attack", true);
                            }

                            if (anim.GetBool("Prik"))
                            {
                                anim.SetBool("Prik", false);
                            }

                            // Fire is false while a volley is running, so at most one Fire_Attack
                            // runs at a time.
                            if (Fire)
                            {
                                StartCoroutine(Fire_Attack());
                                StartCoroutine(Fire_Particle());

                                Fire = false;
                            }
                        }


                        //Если луч не в игроке мы идем за навигацией!
                        if (hit.transform.name != "Player")
                        {
                            // A blocked ray restores speed so the agent can walk around the
                            // obstacle.
                            agent.speed = speed_step;

                            if (anim.GetBool("Attack"))
                            {
                                anim.SetBool("Attack", false);
                            }

                            //Вызываем анимацию ходьбы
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


                //Расстояние меньше 3.2 - разворачиваем моба по направлению к игроку!
                if (distance < 3.2f)
                {
                    //Для того чтобы по вертикале мы не наблюдали за игроком делаем уже привязанный vector3
                    Vector3 angles = transform.localEulerAngles;

                    //Разворачиваем моба в направлении цели
                    transform.LookAt(target.gameObject.transform.position);

                    //на оба луча поворачиваем объект!
                    transform.localEulerAngles = new Vector3(angles.x, transform.localEulerAngles.y, angles.z);


                    //Расстояние между мобом и целью меньше 3 и моб еще жив!
                    if (distance <= 3 && !Dead)
                    {
                        // Under 3.2 units the enclosing block has already turned the mob with
                        // LookAt and then restored the x and z Euler angles, so only yaw changes.
                        // Here, within 3 units, the mob stops and plays Prik.
                        agent.speed = 0;

                        if (anim.GetBool("Walk"))
                        {
                            anim.SetBool("Walk", false);
                        }

                        //Вызываем анимацию атаки
                        if (!anim.GetBool("Prik"))
                        {
                            anim.SetBool("Prik", true);
                        }

                        if (anim.GetBool("Attack"))
                        {
                            anim.SetBool("Attack", false);
                        }

                        //Вот здесь назначаем атаку ножом
                        Attack_prik = true;

                        //Атакуем только если Игрок тоже жив и Атака активиррована!
                        if (!target.gameObject.GetComponent<Player>().dead && Attack_prik)
                        {
                            // Contact damage ticks on this timer. At 2.5 units for 2.6 s, hits
                            // land at 1.0, 1.8 and 2.6 s, which is 3 hits or 30 hp.
                            time -= 1 * Time.deltaTime;
                            if (time <= 0)
                            {
                                time = 0.8f;

                                // The kick sound starts only when the clip differs and no
                                // Audio_kick is already running.
                                if (anim.GetComponent<AudioSource>().clip != sounds[1] && !is_play_audio_kick)
                                {
                                    is_play_audio_kick = true;
                                    StartCoroutine(Audio_kick());   //Запускаем короутину для проигрывания аудио удара
                                }

                                // Each melee hit deals 10, shows the blood overlay for 2 s and
                                // refreshes the player's UI.
                                target.gameObject.GetComponent<Player>().hp -= 10;
                                blood_canvas.SetActive(true);
                                blood_canvas.GetComponent<Blood_canvas>().hitEffectTime = 2;

                                //Обновляем UI
                                target.gameObject.GetComponent<Player>().Update_UI_Frame();

                                //Игрок умер!
                                if (target.gameObject.GetComponent<Player>().hp <= 0)
                                {
                                    // Marks the player dead before calling Die, so the dead check
                                    // above stops further hits.
                                    target.gameObject.GetComponent<Player>().dead = true;
                                    target.gameObject.GetComponent<Player>().Die();

                                    // Only swaps the clip without calling Play, so nothing new
                                    // starts sounding here.
                                    if (GetComponent<AudioSource>().clip != sounds[0])
                                    {
                                        GetComponent<AudioSource>().clip = sounds[0];
                                    }
                                }
                            }
                        }
                    }

                    // Leaving melee range resets the countdown, so the next contact waits a full
                    // second again.
                    if (distance > 3 && time != 1f)
                    {
                        time = 1f;
                    }
                }
            }
        }

        //Устраняет проблему когда моб активен - не имеет пути - не двигается!
        if (activ)
        {
            //Если мы ходим но не двигаемся!
            if (!agent.hasPath || agent.velocity.sqrMagnitude == 0f)
            {
                // An active mob with no path or zero velocity drops the Walk animation so it does
                // not walk in place.
                Debug.Log("Не двигается моб!");

                if (anim.GetBool("Walk"))
                {
                    anim.SetBool("Walk", false);
                }
            }
        }
    }

    //Хотьба со стрельбой!
    IEnumerator Fire_Attack_Walk()
    {
        // Plays the shot sound at once, then deals 10 damage after 0.6252 s, but only if
        // attack_walk is still set by then.
        Instantiate(ref_audio_shot_gun_fire, transform.position, transform.rotation);
        yield return new WaitForSeconds(0.6252f);

        if (attack_walk)
        {
            // Re-arms Fire as Fire_Attack does.
            Fire = true;
            target.gameObject.GetComponent<Player>().hp -= 10;

            blood_canvas.SetActive(true);
            blood_canvas.GetComponent<Blood_canvas>().hitEffectTime = 2;

            //Обновляем UI
            target.gameObject.GetComponent<Player>().Update_UI_Frame();


            //Игрок умер!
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


    //Стрельба из оружия
    IEnumerator Fire_Attack()
    {
        // Timeline of a volley: after 0.5 s the shooting clip loops. At 1.0 s and 1.5 s the
        // animator is rechecked, and the bullet and sounds spawn at 1.5 s only if no Damage, Walk
        // or Prik is set. Fire is set true at 2.0 s.
        yield return new WaitForSeconds(0.5f);
        if (!Dead)
        {
            GetComponent<AudioSource>().clip = sounds[4];
            GetComponent<AudioSource>().loop = true;
            GetComponent<AudioSource>().Play();

            // A stagger, walk or melee during the waits cancels the shot but not the rest of the
            // coroutine.
            if (!anim.GetBool("Damage") && !anim.GetBool("Walk") && !anim.GetBool("Prik"))
            {
                yield return new WaitForSeconds(0.5f);
                if (!anim.GetBool("Damage") && !anim.GetBool("Walk") && !anim.GetBool("Prik"))
                {
                    yield return new WaitForSeconds(0.5f);

                    if (!Dead && !anim.GetBool("Damage") && !anim.GetBool("Walk") && !anim.GetBool("Prik"))
                    {
                        // Создать выстрел из оружия
                        Instantiate(ref_audio_shot_gun_fire, transform.position, transform.rotation);  //Выстрел из пистолета
                        Instantiate(ref_audio_soldier_hit_02, transform.position, transform.rotation);  //Выстрел

                        // The bullet takes the position and rotation of point_create_bullet.
                        Instantiate(prefab_bullet, point_create_bullet.position, point_create_bullet.rotation);
                    }
                }
            }
        }

        //Обновляем UI
        target.gameObject.GetComponent<Player>().Update_UI_Frame();

        yield return new WaitForSeconds(0.5f);
        // Set true even when the shot was cancelled, so the next volley can start.
        Fire = true;

        //Игрок умер!
        if (Attack)
        {
            // This coroutine does not change hp itself. It only checks for player death when
            // Attack is still set.
            if (target.gameObject.GetComponent<Player>().hp <= 0)
            {
                target.gameObject.GetComponent<Player>().dead = true;
                target.gameObject.GetComponent<Player>().Die();
            }
        }
    }

    //Включаем огонь!
    IEnumerator Fire_Particle()
    {
        part_fire.SetActive(true);
        yield return new WaitForSeconds(0.35f);
        // Flash length is fixed at 0.35 s regardless of the volley.
        part_fire.SetActive(false);
    }

    IEnumerator Die()
    {
        // Runs its body only while Dead is false, so repeated calls from later hits do nothing.
        if (!Dead)
        {
            //Идентификация пользователя
            if (Idnet.User.LoggedIn())
            {
                // The kill counter is raised and Count_Kill called only when Idnet.User.LoggedIn()
                // returns true. kill_mobs below is raised either way.
                go_dont_destroy.GetComponent<Dont_destroy>().count_kill += 1;
                go_dont_destroy.GetComponent<Dont_destroy>().Count_Kill();
            }

            Dead = true;
            go_dont_destroy.GetComponent<Dont_destroy>().kill_mobs += 1;

            //Чтобы не повторялся звук смерти
            if (GetComponent<AudioSource>().clip != sounds[2])
            {
                // PlayOneShot leaves the clip property unchanged, so this check compares against
                // whatever clip was set before.
                GetComponent<AudioSource>().PlayOneShot(sounds[2]);
            }

            my_trigger.SetActive(false);

            // Halts the agent so the corpse stops moving along the path.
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

            if (anim.GetBool("Damage1"))
            {
                anim.SetBool("Damage1", false);
            }

            //Нужно отключить коллизаию моба после смерти
            GetComponent<BoxCollider>().enabled = false;

            //После смерти моба,  отключаем обнаружение пулями
            for (int i = 0; i < part_body.Length; i++)
            {
                // Every entry of part_body must carry a Mob_part_body component.
                part_body[i].GetComponent<Mob_part_body>().enabled = false;
            }

            //Отключаем проверку пересечения луча
            for (int i = 0; i < coll_look_ray.Length; i++)
            {
                Destroy(coll_look_ray[i]);
            }

            // The integer overload excludes the maximum, so rd is 1 or 2 with equal chance.
            int rd = Random.Range(1, 3);


            if (rd == 1)
            {
                // Each branch waits for its own death animation length, then disables audio and
                // animator and destroys only this component, leaving the GameObject in the scene.
                anim.SetBool("Dead", true);
                //Ждать окончание анимации
                yield return new WaitForSeconds(1.667f);
                GetComponent<AudioSource>().enabled = false;
                //Отключаем анимацию
                GetComponent<Animator>().enabled = false;
                //Отключаем скрипт
                Destroy(this);
            }

            if (rd == 2)
            {
                // 2.917 s is the wait for the second death animation.
                anim.SetBool("Dead2", true);
                //Ждать окончание анимации
                yield return new WaitForSeconds(2.917f);
                GetComponent<AudioSource>().enabled = false;
                //Отключаем анимацию
                GetComponent<Animator>().enabled = false;
                //Отключаем скрипт
                Destroy(this);
            }
        }
    }

    IEnumerator Audio_idle()
    {
        // The short wait lets the clip check run a frame later.
        yield return new WaitForSeconds(0.01f);
        if (!Dead)
        {
            if (GetComponent<AudioSource>().clip != sounds[0])
            {
                GetComponent<AudioSource>().clip = sounds[0];
                GetComponent<AudioSource>().loop = true;
                GetComponent<AudioSource>().Play();
            }
        }
    }

    IEnumerator Audio_kick()
    {
        Debug.Log("Audio_Kick");

        // Loops the melee clip for as long as the attack lasts.
        if (GetComponent<AudioSource>().clip != sounds[1])
        {
            GetComponent<AudioSource>().clip = sounds[1];
            GetComponent<AudioSource>().loop = true;
            GetComponent<AudioSource>().Play();
        }

        // After 1 s the idle loop comes back unless Attack is set.
        yield return new WaitForSeconds(1f);
        if (!Attack)
        {
            if (GetComponent<AudioSource>().clip != sounds[0])
            {
                GetComponent<AudioSource>().clip = sounds[0];
                GetComponent<AudioSource>().loop = true;
                GetComponent<AudioSource>().Play();
            }
        }

        // Clearing the latch lets the next melee hit start this coroutine again.
        is_play_audio_kick = false;
    }

    //Моб получает урон
    IEnumerator Get_Damag()
    {
        Debug.Log("Моб получает урон");

        // Blocks Update's chase logic for the stagger.
        get_damag = true;

        if (!Attack)
        {
            // Setting Attack means that, once in shooting range, the mob does not fall back to the
            // idle sound.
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

        if (!anim.GetBool("Damage1"))
        {
            anim.SetBool("Damage1", true);
        }

        // The agent stands still during the 0.625 s stagger.
        agent.speed = 0;

        //Получаем урон
        GetComponent<AudioSource>().clip = sounds[3];
        // The stagger sound plays once, not looped.
        GetComponent<AudioSource>().loop = false;
        GetComponent<AudioSource>().Play();


        //Ждать окончание анимации
        yield return new WaitForSeconds(0.625f);
        // If the mob died during the stagger, this exits and leaves get_damag true, so Update
        // never resumes chasing.
        if (Dead)
        {
            yield break;
        }

        if (anim.GetBool("Damage1"))
        {
            anim.SetBool("Damage1", false);
        }

        // Restores walking speed and the idle loop once the stagger ends.
        agent.speed = speed_step;

        if (GetComponent<AudioSource>().clip != sounds[0])
        {
            GetComponent<AudioSource>().clip = sounds[0];
            GetComponent<AudioSource>().loop = true;
            GetComponent<AudioSource>().Play();
        }

        get_damag = false;
    }

    //Public ******************************************************************
    /// <summary>
    /// Урон от пистолета
    /// </summary>
    public void Get_Damage_Pistol()
    {
        // A body shot from the pistol deals 20. Random.Range(1, 6) gives 1 to 5, so a surviving
        // mob staggers one time in five. From 100 hp it takes 5 shots to kill.
        hp -= 20;

        if (hp > 0)
        {
            int id = Random.Range(1, 6);

            if (id == 1)
            {
                StartCoroutine(Get_Damag());
            }
        }

        //Если хп0 то моб умирает от пистолета
        if (hp <= 0)
        {
            // The call is harmless on an already dead mob because Die checks Dead first.
            StartCoroutine(Die());
        }
    }

    //Урон в голову из пистолета!
    public void Get_Damage_Pistol_Head()
    {
        // A head shot deals 50 and always staggers a survivor.
        hp -= 50;

        if (hp > 0)
        {
            StartCoroutine(Get_Damag());
        }

        //Если хп0 то моб умирает от пистолета
        if (hp <= 0)
        {
            StartCoroutine(Die());
        }
    }

    //Урон от автомата
    public void Get_Damage_Machine_Gun()
    {
        // Random.Range(1, 3) gives 1 or 2, so a surviving mob staggers half the time after a 40
        // damage hit.
        hp -= 40;

        if (hp > 0)
        {
            int id = Random.Range(1, 3);

            if (id == 1)
            {
                StartCoroutine(Get_Damag());
            }
        }

        //Если хп0 то моб умирает
        if (hp <= 0)
        {
            StartCoroutine(Die());
        }
    }

    //Урон в голову из автомата!
    public void Get_Damage_Machine_Gun_Head()
    {
        // 100 damage kills a mob with 100 hp or less in one hit.
        hp -= 100;

        if (hp > 0)
        {
            StartCoroutine(Get_Damag());
        }

        //Если хп0 то моб умирает
        if (hp <= 0)
        {
            StartCoroutine(Die());
        }
    }

    public void Get_Damage_Shot_Gun()
    {
        // Each shotgun body hit deals 25 and always staggers a survivor.
        hp -= 25;

        if (hp > 0)
        {
            StartCoroutine(Get_Damag());
        }

        //Если хп0 то моб умирает
        if (hp <= 0)
        {
            StartCoroutine(Die());
        }
    }

    public void Get_Damage_Shot_Gun_Head()
    {
        // A shotgun head hit deals 50.
        hp -= 50;

        if (hp > 0)
        {
            StartCoroutine(Get_Damag());
        }

        //Если хп0 то моб умирает
        if (hp <= 0)
        {
            StartCoroutine(Die());
        }
    }

    public void Get_Damage_Knife()
    {
        // A knife hit deals 20 and always staggers a survivor.
        hp -= 20;

        if (hp > 0)
        {
            StartCoroutine(Get_Damag());
        }

        //Если хп0 то моб умирает
        if (hp <= 0)
        {
            StartCoroutine(Die());
        }
    }
}
