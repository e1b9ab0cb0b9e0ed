/*
 * Drives the first-person player's health, weapon choice and combat each frame. Update reads
 * keyboard and mouse input and, while no action is in progress, starts coroutines that put one
 * weapon away and draw another, reload, or fire; each of these coroutines sets or clears the
 * shared change_gun flag, which blocks further input while it is set. Shots are raycasts from
 * muzzle transforms with a random spread chosen by the crosshair size aim_scale, and hits spawn
 * decals or blood effects and call damage methods on Mob_part_body. Health is changed by public
 * pickup methods, and Update_UI_Frame shows it and calls Die at zero, which freezes time and
 * disables the controls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Expects a FirstPersonController and a CharacterController on the same GameObject: Update reads
/// the controller's vertical and m_IsWalking fields every frame, and Die disables both.
/// </summary>
public class Player : MonoBehaviour {

    /// <summary>
    /// Health points. The pickup methods cap it at 100, and Update_UI_Frame clamps it to 0 when it
    /// drops to or below zero and then calls Die, so a change to hp shows on screen and leads to
    /// death only when Update_UI_Frame runs.
    /// </summary>
    public int hp;
    public bool dead;

    /// <summary>
    /// Within this class only Update_UI_Frame writes this text, so the pickup methods leave it
    /// stale until that method runs.
    /// </summary>
    public Text hp_text;
    /// <summary>
    /// Ammo_magazin and Ammo_spare_cartridges are shared by the pistol, shot gun and machine gun;
    /// each Update_Frame_Ammo_ method overwrites both with its own weapon's counts, so the texts
    /// show whichever weapon last drew, fired or reloaded.
    /// </summary>
    public Text Ammo_magazin;
    public Text Ammo_spare_cartridges;

    /// <summary>
    /// Get_Knife hides this panel, and each firearm Get_ coroutine shows it before filling in the
    /// counts.
    /// </summary>
    public GameObject panel_ammo;

    public GameObject Blood_Canvas;

    
    /// <summary>
    /// One random index picks from BloodHole and is reused for BloodSplatter, so BloodSplatter
    /// needs at least as many entries as BloodHole or the lookup throws IndexOutOfRangeException.
    /// An empty BloodHole makes Random.Range(0, 0) return 0 and fail the same way.
    /// </summary>
    public Transform[] BloodHole;
    public Transform[] BloodSplatter;

    public GameObject Die_Canvas;
    
    /// <summary>
    /// Camera-side transform found by name in Start. Only the pistol takes its aim direction from
    /// it, while its ray still starts at point_fire.
    /// </summary>
    private Transform fpc;
    private Transform fpc_parent;

    /// <summary>
    /// Muzzle transform found in Start. Its position is the ray origin for the pistol, machine gun
    /// and knife, and its rotation orients every blood effect, the shot gun's included.
    /// </summary>
    private Transform point_fire;

    /// <summary>
    /// Object found by the name "Dont_destroy". Its Dont_destroy component receives the headshot,
    /// death and reload counters, which this class touches only when LoggedIn() returns true.
    /// </summary>
    private GameObject dont_go;

    /// <summary>
    /// Update checks canvas_pause.pause first every frame; while it is true no input, crosshair or
    /// animation work happens.
    /// </summary>
    public Pause canvas_pause;
    public GameObject aim_image;

    /// <summary>
    /// Crosshair scale bounds. aim_scale decays toward aim_scale_min, walking forward raises it to
    /// at least aim_scale_big, running forward grows it toward aim_scale_verybig, and each shot or
    /// knife swing sets it to aim_scale_verybig. The spread bands in Update use the literals 0.17
    /// and 0.3, so 0.2 falls in the small-spread band and 0.31 in the wide one.
    /// </summary>
    private float aim_scale_min = 0.12f;
    private float aim_scale_verybig = 0.31f;
    private float aim_scale_big = 0.2f;

    public bool aim_big;
    public bool aim_very_big;
    private float time_big_aim;

    /// <summary>
    /// Current crosshair size, also used as the uniform localScale of aim_image. Below 0.17 shots
    /// go straight along the aim transform's forward; from 0.17 up to 0.3 each axis gets up to
    /// ±0.015 of random offset; at 0.3 or more it gets up to ±0.035.
    /// </summary>
    public float aim_scale;
    /// <summary>
    /// Shot directions rebuilt before each shot: Direction serves the pistol, the machine gun and
    /// the first shot gun pellet, and the other three serve pellets two to four.
    /// </summary>
    private Vector3 Direction;
    private Vector3 Direction_shot_gun2;
    private Vector3 Direction_shot_gun3;
    private Vector3 Direction_shot_gun4;

    /// <summary>
    /// Action lock shared by Update and the coroutines. While it is true, Update skips all weapon
    /// input and walk/run animation. Update raises it before a reload, shot or swing, and the Out_
    /// coroutines raise it for a switch; the Get_, Reload_, Pause_Fire_ and Pause_Kick_Knife
    /// coroutines lower it when they finish.
    /// </summary>
    public bool change_gun;
    /// <summary>
    /// Update changes this as soon as a switch key is pressed, before the put-away animation ends,
    /// so any code that reads it during the switch already sees the incoming weapon.
    /// </summary>
    public byte numbers_gun; //Количество оружии при котором мы можем стрелять 0)Рука 1)Нож 2)Пистолет 3)Дробовик 4)Автомат

    /// <summary>
    /// Ownership flags: a number key does nothing for a weapon whose flag is false, and
    /// Deactiv_All_Anim touches only the Animators of owned weapons.
    /// </summary>
    public bool knife_bool;//Если true- у нас имеется нож
    public bool pistol_bool;//Если true- у нас имеется пистолет
    public bool machine_bool;//Если true- у нас имеется автомат
    public bool shotgun_bool;//Если true- у нас имеется картечница

    /// <summary>
    /// Must carry an Audio_Sounds_Manager. This class calls its numbered methods (_0 and _2 to _9)
    /// at switches, draws, reloads, shots, empty clicks and knife hits.
    /// </summary>
    public GameObject sounds_manager;
    /// <summary>
    /// partic_blood is picked at random for mob hits; metalHit is placed on any surface whose
    /// transform is not tagged "Mob".
    /// </summary>
    public Transform[] partic_blood;
    public Transform metalHit;
    public Transform playerHit;

    /// <summary>
    /// Each weapon GameObject needs an Animator. The knife uses the parameters Attack,
    /// PutDownWeopon, GetWeapon, Walk and Run, and the three firearms use Attack, Put, Get, Reload,
    /// Walk and Run. Each part_fire_ object is switched on for 0.15 seconds per shot.
    /// </summary>
    public GameObject knife, colt_M1911, pistol_backgraund_energy, part_fire_pistol;
    /// <summary>
    /// The capacity of 8 is hard-coded in Update's reload check, in Reload_Pistol and in the bar
    /// table in Update_Frame_Ammo_Pistol.
    /// </summary>
    public int magazin_colt_m1911;//количество патрон в магазине
    public int spare_cartridges_colt_m1911;//количество запасных патрон

    public GameObject shot_gun, part_fire_shot_gun;
    /// <summary>
    /// The capacity of 8 is hard-coded in Update and Reload_Shot_Gun. One round is spent per
    /// trigger pull even though four pellets are cast.
    /// </summary>
    public int magazin_shot_gun;//количество патрон в магазине
    public int spare_cartridges_shot_gun;//количество запасных патрон
    /// <summary>
    /// The four pellet origins. Each pellet's ray starts at its own transform's position, and its
    /// direction comes from that transform's forward.
    /// </summary>
    public Transform place_shoot_shot_gun1;//Четырериточия для дробавика
    public Transform place_shoot_shot_gun2;//Четырериточия для дробавика
    public Transform place_shoot_shot_gun3;//Четырериточия для дробавика
    public Transform place_shoot_shot_gun4;//Четырериточия для дробавика

    public GameObject machine_gun, part_fire_machine_gun;
    /// <summary>
    /// The capacity of 30 is hard-coded in Update's reload check and in Reload_Machine_Gun.
    /// </summary>
    public int magazin_machine_gun;//количество патрон в магазине
    public int spare_cartridges_machine_gun;//количество запасных патрон
    public bool fire_machine;

    public GameObject Visible_Cursor;

    /// <summary>
    /// Looks up scene objects by exact name. GameObject.Find returns null when no active object has
    /// that name, so for the three transforms a missing or inactive object makes the .transform
    /// access throw here; a missing "Dont_destroy" leaves dont_go null until a counter is touched.
    /// </summary>
    void Start() {

        fpc = GameObject.Find("FirstPersonCharacter").transform;
        fpc_parent = GameObject.Find("player_child").transform;

        point_fire = GameObject.Find("Point_Fire_Player").transform;

        dont_go = GameObject.Find("Dont_destroy");

    }

    /// <summary>
    /// Each frame runs in a fixed order: crosshair growth and decay, then, only while change_gun is
    /// false, weapon keys 1 to 4, reload, held fire for the machine gun, click attacks for the
    /// other weapons, and finally the Walk/Run animator flags for the weapon in hand.
    /// </summary>
    void Update() {

        if (canvas_pause.pause)
        {
        }

        // Nothing below runs while the pause canvas reports a pause, so the crosshair also stops
        // shrinking.
        if (!canvas_pause.pause)
        {
            // Only forward input above 0.5 enlarges the crosshair; sideways or backward movement
            // leaves it to decay.
            if (GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().vertical > 0.5f)
            {
                if (GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().m_IsWalking && aim_scale < aim_scale_big)
                {
                    // Walking snaps the crosshair up to 0.2 when it is smaller. The decay below
                    // then shaves a little off in the same frame, so while walking it sits just
                    // under 0.2, inside the small-spread band.
                    aim_scale = aim_scale_big;
                }

                if (!GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().m_IsWalking && aim_scale < aim_scale_verybig)
                {
                    // Running grows it by deltaTime. Against the 0.3-per-second decay this is a
                    // net 0.7 per second, e.g. from 0.12 to 0.31 in about 0.27 s. The check comes
                    // before the add, so one frame can push it slightly past 0.31.
                    aim_scale += Time.deltaTime;
                }
            }

            // The image takes the current value, and then aim_scale drops by 0.3 per second. Once
            // it reaches 0.12 or less neither step runs, so the image keeps the last scale it was
            // given. After a shot sets 0.31, standing still brings it under 0.3 in about 0.03 s
            // and under 0.17 in about 0.47 s.
            if (aim_scale > aim_scale_min)
            {
                aim_image.transform.localScale = new Vector3(aim_scale, aim_scale, aim_scale);
                aim_scale -= Time.deltaTime * 0.3f;
            }

            if (time_big_aim < 2)
            {
            }
        

            // Everything from here to the end of Update, walk/run animation included, is skipped
            // while an action holds change_gun.
            if (!change_gun)
            {
                    // Key 1 draws the knife. Each source weapon has its own put-away coroutine,
                    // and from empty hands (0) Get_Knife runs directly. numbers_gun is updated at
                    // once, so the remaining key checks in this frame compare against the knife.
                    if (Input.GetKeyDown("1") && knife_bool && numbers_gun != 1)
                    {
                    if (numbers_gun == 4)
                    {
                        numbers_gun = 1;

                        sounds_manager.GetComponent<Audio_Sounds_Manager>()._4();

                        StartCoroutine(Out_Machine_Gun_In_Knife());
                    }

                    else if (numbers_gun == 3)
                    {
                        numbers_gun = 1;
                        sounds_manager.GetComponent<Audio_Sounds_Manager>()._4();

                        StartCoroutine(Out_Shot_Gun_In_Knife());
                    }


                    else if (numbers_gun == 2)
                    {
                        numbers_gun = 1;
                        sounds_manager.GetComponent<Audio_Sounds_Manager>()._4();

                        StartCoroutine(Out_Pistol_In_Knife());
                    }


                    else if (numbers_gun == 0)
                    {
                        numbers_gun = 1;
                        sounds_manager.GetComponent<Audio_Sounds_Manager>()._4();

                        StartCoroutine(Get_Knife());
                    }


                }
                



            // Key 2 draws the pistol by the same pattern. Here numbers_gun is assigned after the
            // coroutine starts, which gives the same result because none of these coroutines reads
            // numbers_gun before its first wait.
            if (Input.GetKeyDown("2") && pistol_bool && numbers_gun != 2)
                {
                    if (numbers_gun == 4)
                    {
                        StartCoroutine(Out_Machine_Gun_In_Pistol());
                        sounds_manager.GetComponent<Audio_Sounds_Manager>()._4();
                        numbers_gun = 2;
                    }

                    else if (numbers_gun == 3)
                    {
                        StartCoroutine(Out_Shot_Gun_In_Pistol());
                        sounds_manager.GetComponent<Audio_Sounds_Manager>()._4();
                        numbers_gun = 2;
                    }

                    else if (numbers_gun == 1)
                    {
                        StartCoroutine(Out_Knife_In_Pistol());
                        sounds_manager.GetComponent<Audio_Sounds_Manager>()._4();
                        numbers_gun = 2;
                    }

                    else if (numbers_gun == 0)
                    {
                        sounds_manager.GetComponent<Audio_Sounds_Manager>()._4();
                        StartCoroutine(Get_Pistol());
                        numbers_gun = 2;
                    }
                }

                // Key 3 draws the shot gun from any other state, provided shotgun_bool is set.
                if (Input.GetKeyDown("3") && shotgun_bool && numbers_gun != 3)
                {
                    if (numbers_gun == 4)
                    {
                        numbers_gun = 3;
                        sounds_manager.GetComponent<Audio_Sounds_Manager>()._4();

                        StartCoroutine(Out_Machine_Gun_In_Shot_Gun());
                    }

                    else if (numbers_gun == 2)
                    {
                        numbers_gun = 3;
                        sounds_manager.GetComponent<Audio_Sounds_Manager>()._4();

                        StartCoroutine(Out_Pistol_In_Shot_Gun());
                    }

                    else if (numbers_gun == 1)
                    {
                        numbers_gun = 3;
                        sounds_manager.GetComponent<Audio_Sounds_Manager>()._4();

                        StartCoroutine(Out_Knife_In_Shot_Gun());
                    }


                    else if (numbers_gun == 0)
                    {
                        numbers_gun = 3;
                        sounds_manager.GetComponent<Audio_Sounds_Manager>()._4();

                        StartCoroutine(Get_Shot_Gun());
                    }
                }

                // Key 4 draws the machine gun the same way; without machine_bool the key is
                // ignored.
                if (Input.GetKeyDown("4") && machine_bool && numbers_gun != 4)
            {
                    if (numbers_gun == 3)
                    {
                        numbers_gun = 4;
                        sounds_manager.GetComponent<Audio_Sounds_Manager>()._4();

                        StartCoroutine(Out_Shot_Gun_In_Machine_Gun());
                    }

                    else if (numbers_gun == 2)
                    {
                        numbers_gun = 4;
                        sounds_manager.GetComponent<Audio_Sounds_Manager>()._4();

                        StartCoroutine(Out_Pistol_In_Machine_Gun());
                    }

                    else if (numbers_gun == 1)
                    {
                        numbers_gun = 4;
                        sounds_manager.GetComponent<Audio_Sounds_Manager>()._4();

                        StartCoroutine(Out_Knife_In_Machine_Gun());
                    }

                    else if (numbers_gun == 0)
                    {
                        numbers_gun = 4;
                        sounds_manager.GetComponent<Audio_Sounds_Manager>()._4();

                        StartCoroutine(Get_Machine_Gun());
                    }
                }


                    // R reloads the weapon in hand when its magazine is below capacity and spare
                    // rounds remain. change_gun is raised before the Reload_ coroutine starts, so
                    // no shot or switch can begin until that coroutine lowers it. The knife (1)
                    // and empty hands (0) have no reload branch.
                    if (numbers_gun == 2)
                    {
                        if (Input.GetKeyDown("r"))
                        {
                            Debug.Log("Input.GetKeyDown(r)");
                            // Needs fewer than 8 rounds in the magazine and at least one spare,
                            // e.g. a full magazine of 8 or 0 spare rounds makes R do nothing.
                            if (magazin_colt_m1911 < 8 && spare_cartridges_colt_m1911 > 0)
                            {
                                change_gun = true;
                                // Reload_Pistol owns the timing. The Reload animator flag set
                                // beside it is cleared by that coroutine at the moment the rounds
                                // move.
                                StartCoroutine(Reload_Pistol());
                                //Перемещение рук со сменой положения рычага
                                sounds_manager.GetComponent<Audio_Sounds_Manager>()._3();
                                colt_M1911.GetComponent<Animator>().SetBool("Reload", true);
                            }
                        }
                    }

                    else if (numbers_gun == 3)
                    {
                        if (Input.GetKeyDown("r"))
                        {
                            Debug.Log("Input.GetKeyDown(r)");

                            if (magazin_shot_gun < 8 && spare_cartridges_shot_gun > 0)
                            {
                                change_gun = true;
                                StartCoroutine(Reload_Shot_Gun());
                                sounds_manager.GetComponent<Audio_Sounds_Manager>()._3();
                                shot_gun.GetComponent<Animator>().SetBool("Reload", true);
                            }
                        }
                    }

                    else if (numbers_gun == 4)
                    {
                        if (Input.GetKeyDown("r"))
                        {
                            Debug.Log("Input.GetKeyDown(r)");

                            // With 29 loaded and 5 spare this passes, and Reload_Machine_Gun ends
                            // with 30 loaded and 4 spare.
                            if (magazin_machine_gun < 30 && spare_cartridges_machine_gun > 0)
                            {
                                change_gun = true;
                                StartCoroutine(Reload_Machine_Gun());
                                sounds_manager.GetComponent<Audio_Sounds_Manager>()._3();
                                machine_gun.GetComponent<Animator>().SetBool("Reload", true);
                            }
                        }
                    }


                    // Automatic fire. GetMouseButton stays true every frame the button is held, so
                    // a new shot starts each time Pause_Fire_Machine_Gun lowers change_gun after
                    // 0.292 s, roughly three shots per second. The crosshair, reset to 0.31 per
                    // shot, decays to about 0.22 by the next one, so held fire after the first
                    // shot lands in the small-spread band unless running keeps it higher.
                    if (Input.GetMouseButton(0) && !change_gun && numbers_gun == 4 && magazin_machine_gun > 0)
                    {
                        // The first test and the pair below are separate ifs, so exactly one of
                        // the three assigns Direction for any value, e.g. 0.2 takes ±0.015 and
                        // 0.31 takes ±0.035. The offset is added in local space before
                        // TransformDirection, so it tilts the ray relative to where point_fire
                        // faces.
                        if (aim_scale >= 0.17f && aim_scale < 0.3f)
                        {
                            // Up to ±0.015 on x and y tilts the ray by at most about 1.2 degrees.
                            Direction = point_fire.TransformDirection(Vector3.forward + new Vector3(Random.Range(-0.015f, 0.015f), Random.Range(-0.015f, 0.015f), 0));
                            Debug.Log("aim_scale > aim_scale_big & aim_scale < aim_scale_verybig");
                        }

                        if (aim_scale >= 0.3)
                        {
                            // Up to ±0.035 per axis tilts the ray by at most about 2.8 degrees.
                            Direction = point_fire.TransformDirection(Vector3.forward + new Vector3(Random.Range(-0.035f, 0.035f), Random.Range(-0.035f, 0.035f), 0));
                            Debug.Log("aim_scale>=aim_scale_verybig");
                        }
                        else if (aim_scale < 0.17f)
                        {
                            // Below 0.17 the shot goes exactly along point_fire's forward.
                            Direction = point_fire.TransformDirection(Vector3.forward);
                            Debug.Log("aim_scale<aim_scale_big)");
                        }
                    

                        RaycastHit hit;
                        Ray forwardRay = new Ray(point_fire.position, Direction);

                        // The animator flag, the lock and the cooldown coroutine are set before
                        // the raycast, so the round is spent even when the ray hits nothing.
                        machine_gun.GetComponent<Animator>().SetBool("Attack", true);
                        change_gun = true;
                        StartCoroutine(Pause_Fire_Machine_Gun());

                        // The ray has no length limit; hits farther than 100 units are found but
                        // produce no decal, blood or damage.
                        if (Physics.Raycast(point_fire.position, Direction, out hit))
                        {
                            // Rotates a prefab's up axis onto the surface normal for the impact
                            // decal.
                            Quaternion hitRotation = Quaternion.FromToRotation(Vector3.up, hit.normal);

                            Debug.Log("Пустили луч с machine gun");
                            if (hit.distance <= 100)
                            {
                                Debug.Log("hit.distance <= 100");

                                Vector3 fwd = point_fire.TransformDirection(Direction) * 10;

                                Debug.DrawRay(point_fire.position, Direction, Color.green);
                                // Surfaces not tagged "Mob" get an impact decal placed 0.001 units
                                // out along the normal, so it sits just in front of the surface.
                                // It is parented to the hit transform, so it follows that object
                                // and is destroyed with it.
                                if (hit.transform.tag != "Mob")
                                {
                                    Transform metalHitss = Instantiate(metalHit, hit.point + (hit.normal * 0.001f), hitRotation) as Transform;

                                    metalHitss.parent = hit.transform;
                                }

                                // On a mob hit a blood hole, a splatter and a blood particle
                                // effect are spawned, and the collider's Mob_part_body takes the
                                // damage, so every collider tagged "Mob" must carry that
                                // component.
                                if (hit.collider.tag == "Mob")
                                {
                                    // The int overload of Random.Range excludes its upper bound,
                                    // so rd lies in 0 to Length−1 and indexes both blood arrays;
                                    // rd_part picks the particle effect independently.
                                    int rd = Random.Range(0, BloodHole.Length);
                                    int rd_part = Random.Range(0, partic_blood.Length);

                                    // The hole is placed 0.15 units back from the hit point along
                                    // the shot direction, toward the shooter. The hole and the
                                    // particles are parented to the mob, while the splatter is
                                    // created at the scene root.
                                    Transform hitts = Instantiate(BloodHole[rd], hit.point - Direction * 0.15f, point_fire.rotation) as Transform;
                                    Transform hitts_Blood = Instantiate(BloodSplatter[rd], hit.point, point_fire.rotation) as Transform;
                                    Transform hitts_particl_blood = Instantiate(partic_blood[rd_part], hit.point, point_fire.rotation) as Transform;

                                    hitts.parent = hit.transform;
                                    hitts_particl_blood.parent = hit.transform;

                                    // A collider whose GameObject is named exactly "Head" takes
                                    // the head variant of the damage call; every other mob
                                    // collider takes the body variant.
                                    if (hit.collider.gameObject.name != "Head")
                                    {
                                        hit.collider.gameObject.GetComponent<Mob_part_body>().Damage_Machine_Gun();
                                        Debug.Log("hit.collider.name == Troll");
                                    }

                                    if (hit.collider.gameObject.name == "Head")
                                    {

                                        if (Idnet.User.LoggedIn())
                                        {
                                            // The counter is incremented before Count_Headshot is
                                            // called, so that method sees the new value.
                                            dont_go.GetComponent<Dont_destroy>().count_headshot++;
                                            dont_go.GetComponent<Dont_destroy>().Count_Headshot();

                                        }

                                        hit.collider.gameObject.GetComponent<Mob_part_body>().Damage_Machine_Gun_Head();

                                        Debug.Log("hit.collider.name == HEAD");
                                    }
                                }
                            }
                        }
                    }

                    // Single-press attacks: GetMouseButtonDown is true only on the click frame,
                    // unlike the held check above. The !change_gun test also stops a machine gun
                    // shot started earlier in this frame from being followed by a second action.
                    if (Input.GetMouseButtonDown(0) && !change_gun)
                    {
                        // For the knife only the animation, the lock and Pause_Kick_Knife start
                        // here; the hit test runs inside that coroutine after its wind-up.
                        if (numbers_gun == 1)
                        {
                            knife.GetComponent<Animator>().SetBool("Attack", true);
                            change_gun = true;
                            StartCoroutine(Pause_Kick_Knife());
                            Debug.Log("Пустили луч с ножа");
                        }

                        else if (numbers_gun == 2)
                        {
                            // The pistol fires only with a round loaded; an empty magazine goes to
                            // the branch further down.
                            if (magazin_colt_m1911 > 0)
                            {
                                // Uses the same spread bands as the machine gun, but the direction
                                // comes from fpc while the ray origin stays at point_fire, so the
                                // shot follows the camera's facing rather than the muzzle's.
                                if (aim_scale >= 0.17f && aim_scale < 0.3f)
                                {
                                    Direction = fpc.TransformDirection(Vector3.forward + new Vector3(Random.Range(-0.015f, 0.015f), Random.Range(-0.015f, 0.015f), 0));
                                    Debug.Log("aim_scale > aim_scale_big & aim_scale < aim_scale_verybig");
                                }

                                if (aim_scale >= 0.3)
                                {
                                    Direction = fpc.TransformDirection(Vector3.forward + new Vector3(Random.Range(-0.035f, 0.035f), Random.Range(-0.035f, 0.035f), 0));
                                    Debug.Log("aim_scale>=aim_scale_verybig");
                                }
                                else if (aim_scale < 0.17f)
                                {
                                    Direction = fpc.TransformDirection(Vector3.forward);
                                    Debug.Log("aim_scale<aim_scale_big)");
                                }
                                

                                RaycastHit hit;
                                Ray forwardRay = new Ray(point_fire.position, Direction);

                                // The flag, the lock and the cooldown are set before the raycast,
                                // so a miss still spends the round through Pause_Fire_Pistol.
                                colt_M1911.GetComponent<Animator>().SetBool("Attack", true);
                                change_gun = true;
                                StartCoroutine(Pause_Fire_Pistol());

                                if (Physics.Raycast(point_fire.position, Direction, out hit))
                                {
                                    Quaternion hitRotation = Quaternion.FromToRotation(Vector3.up, hit.normal);

                                    Debug.Log("Пустили луч с Colt_M1911");
                                    // Like the machine gun, pistol hits count only within 100
                                    // units.
                                    if (hit.distance <= 100)
                                    {
                                        Debug.Log("hit.distance <= 100");

                                        Vector3 fwd = fpc.TransformDirection(Direction) * 10;


                                        Debug.DrawRay(fpc.position, Direction, Color.green);
                                        if (hit.transform.tag != "Mob")
                                        {
                                            Transform metalHitss = Instantiate(metalHit, hit.point + (hit.normal * 0.001f), hitRotation) as Transform;

                                            metalHitss.parent = hit.transform;
                                        }
                                        if (hit.collider.tag == "Mob")
                                        {
                                            int rd = Random.Range(0, BloodHole.Length);
                                            int rd_part = Random.Range(0, partic_blood.Length);

                                            Transform hitts = Instantiate(BloodHole[rd], hit.point - Direction * 0.15f, point_fire.rotation) as Transform;
                                            Transform hitts_Blood = Instantiate(BloodSplatter[rd], hit.point, point_fire.rotation) as Transform;

                                            hitts.parent = hit.transform;
                                            Transform hitts_particl_blood = Instantiate(partic_blood[rd_part], hit.point, point_fire.rotation) as Transform;
                                            hitts_particl_blood.parent = hit.transform;

                                            if (hit.collider.gameObject.name != "Head")
                                            {
                                                hit.collider.gameObject.GetComponent<Mob_part_body>().Damage_Pistoll();
                                                Debug.Log("hit.collider.name == Troll");
                                            }

                                            if (hit.collider.gameObject.name == "Head")
                                            {

                                                if (Idnet.User.LoggedIn())
                                                {
                                                    dont_go.GetComponent<Dont_destroy>().count_headshot++;
                                                    dont_go.GetComponent<Dont_destroy>().Count_Headshot();

                                                }

                                                hit.collider.gameObject.GetComponent<Mob_part_body>().Damage_Pistoll_Head();

                                                Debug.Log("hit.collider.name == HEAD");
                                            }
                                        }
                                    }
                                }
                            }

                            else if (magazin_colt_m1911 == 0)
                            {
                                // With an empty magazine only the _5() call runs and change_gun
                                // stays false, so each click repeats it and R can still start a
                                // reload.
                                sounds_manager.GetComponent<Audio_Sounds_Manager>()._5();
                            }
                        }

                        else if (numbers_gun == 3)
                        {
                            // One trigger pull casts four separate rays, one from each
                            // place_shoot_shot_gun transform.
                            if (magazin_shot_gun > 0)
                            {
                                if (aim_scale >= 0.17f && aim_scale < 0.3f)
                                {
                                    // Each pellet draws its own ±0.015 offsets, so the four rays
                                    // scatter independently of one another.
                                    Direction = place_shoot_shot_gun1.TransformDirection(Vector3.forward + new Vector3(Random.Range(-0.015f, 0.015f), Random.Range(-0.015f, 0.015f), 0));
                                    Direction_shot_gun2 = place_shoot_shot_gun2.TransformDirection(Vector3.forward + new Vector3(Random.Range(-0.015f, 0.015f), Random.Range(-0.015f, 0.015f), 0));
                                    Direction_shot_gun3 = place_shoot_shot_gun3.TransformDirection(Vector3.forward + new Vector3(Random.Range(-0.015f, 0.015f), Random.Range(-0.015f, 0.015f), 0));
                                    Direction_shot_gun4 = place_shoot_shot_gun4.TransformDirection(Vector3.forward + new Vector3(Random.Range(-0.015f, 0.015f), Random.Range(-0.015f, 0.015f), 0));

                                    Debug.Log("aim_scale > aim_scale_big & aim_scale < aim_scale_verybig");
                                }

                                if (aim_scale >= 0.3)
                                {
                                    Direction = place_shoot_shot_gun1.TransformDirection(Vector3.forward + new Vector3(Random.Range(-0.035f, 0.035f), Random.Range(-0.035f, 0.035f), 0));
                                    Direction_shot_gun2 = place_shoot_shot_gun2.TransformDirection(Vector3.forward + new Vector3(Random.Range(-0.035f, 0.035f), Random.Range(-0.035f, 0.035f), 0));
                                    Direction_shot_gun3 = place_shoot_shot_gun3.TransformDirection(Vector3.forward + new Vector3(Random.Range(-0.035f, 0.035f), Random.Range(-0.035f, 0.035f), 0));
                                    Direction_shot_gun4 = place_shoot_shot_gun4.TransformDirection(Vector3.forward + new Vector3(Random.Range(-0.035f, 0.035f), Random.Range(-0.035f, 0.035f), 0));

                                    Debug.Log("aim_scale>=aim_scale_verybig");
                                }
                                else if (aim_scale < 0.17f)
                                {
                                    // Below 0.17 each pellet follows its own transform's forward
                                    // exactly, so the pattern depends only on how the four
                                    // place_shoot transforms are angled.
                                    Direction = place_shoot_shot_gun1.TransformDirection(Vector3.forward);
                                    Direction_shot_gun2 = place_shoot_shot_gun2.TransformDirection(Vector3.forward);
                                    Direction_shot_gun3 = place_shoot_shot_gun3.TransformDirection(Vector3.forward);
                                    Direction_shot_gun4 = place_shoot_shot_gun4.TransformDirection(Vector3.forward);

                                    Debug.Log("aim_scale<aim_scale_big)");
                                }

                                    RaycastHit hit;
                                    Ray forwardRay = new Ray(place_shoot_shot_gun1.position, Direction);
                                    Ray forwardRay2 = new Ray(place_shoot_shot_gun2.position, Direction_shot_gun2);
                                    Ray forwardRay3 = new Ray(place_shoot_shot_gun3.position, Direction_shot_gun3);
                                    Ray forwardRay4 = new Ray(place_shoot_shot_gun4.position, Direction_shot_gun4);

                                    // The lock and cooldown start before any pellet is tested; no
                                    // pellet result changes how much ammo is spent.
                                    shot_gun.GetComponent<Animator>().SetBool("Attack", true);
                                    change_gun = true;
                                    StartCoroutine(Pause_Fire_Shot_Gun());

                                    // Each pellet that reaches a mob calls its damage method
                                    // separately, so one pull can produce up to four
                                    // Damage_Shot_Gun or Damage_Shot_Gun_Head calls.
                                    if (Physics.Raycast(place_shoot_shot_gun1.position, Direction, out hit))
                                {
                                    Quaternion hitRotation = Quaternion.FromToRotation(Vector3.up, hit.normal);

                                    Debug.Log("Пустили луч с Shot_Gun");
                                    // Pellet hits count only within 10 units, a tenth of the
                                    // pistol and machine gun range.
                                    if (hit.distance <= 10)
                                    {
                                        Debug.Log("hit.distance <= 10");


                                        Debug.DrawRay(place_shoot_shot_gun1.position, Direction, Color.green);
                                        if (hit.transform.tag != "Mob")
                                        {
                                            Transform metalHitss = Instantiate(metalHit, hit.point + (hit.normal * 0.001f), hitRotation) as Transform;

                                            metalHitss.parent = hit.transform;
                                        }

                                        if (hit.collider.tag == "Mob")
                                        {
                                            int rd = Random.Range(0, BloodHole.Length);
                                            int rd_part = Random.Range(0, partic_blood.Length);

                                            Transform hitts = Instantiate(BloodHole[rd], hit.point - Direction * 0.15f, point_fire.rotation) as Transform;
                                            Transform hitts_Blood = Instantiate(BloodSplatter[rd], hit.point, point_fire.rotation) as Transform;
                                            hitts.parent = hit.transform;

                                            if (hit.collider.gameObject.name != "Head")
                                            {
                                                hit.collider.gameObject.GetComponent<Mob_part_body>().Damage_Shot_Gun();
                                                Debug.Log("hit.collider.name == Troll");
                                            }

                                            if (hit.collider.gameObject.name == "Head")
                                            {

                                                if (Idnet.User.LoggedIn())
                                                {
                                                    dont_go.GetComponent<Dont_destroy>().count_headshot++;
                                                    dont_go.GetComponent<Dont_destroy>().Count_Headshot();

                                                }

                                                hit.collider.gameObject.GetComponent<Mob_part_body>().Damage_Shot_Gun_Head();

                                                Debug.Log("hit.collider.name == HEAD");
                                            }
                                        }
                                    }
                                }

                                // Pellet 2 repeats the checks with its own origin and direction;
                                // its blood hole is pulled back along its own direction.
                                if (Physics.Raycast(place_shoot_shot_gun2.position, Direction_shot_gun2, out hit))
                                {
                                    Quaternion hitRotation = Quaternion.FromToRotation(Vector3.up, hit.normal);

                                    if (hit.distance <= 10)
                                    {
                                        Debug.Log("hit.distance <= 10");


                                        Debug.DrawRay(place_shoot_shot_gun2.position, Direction_shot_gun2, Color.green);
                                        if (hit.transform.tag != "Mob")
                                        {
                                            Transform metalHitss = Instantiate(metalHit, hit.point + (hit.normal * 0.001f), hitRotation) as Transform;

                                            metalHitss.parent = hit.transform;
                                        }

                                        if (hit.collider.tag == "Mob")
                                        {
                                            int rd = Random.Range(0, BloodHole.Length);
                                            int rd_part = Random.Range(0, partic_blood.Length);

                                            Transform hitts = Instantiate(BloodHole[rd], hit.point - Direction_shot_gun2 * 0.15f, point_fire.rotation) as Transform;
                                            Transform hitts_Blood = Instantiate(BloodSplatter[rd], hit.point, point_fire.rotation) as Transform;
                                            hitts.parent = hit.transform;
                                            Transform hitts_particl_blood = Instantiate(partic_blood[rd_part], hit.point, point_fire.rotation) as Transform;
                                            hitts_particl_blood.parent = hit.transform;

                                            if (hit.collider.gameObject.name != "Head")
                                            {
                                                hit.collider.gameObject.GetComponent<Mob_part_body>().Damage_Shot_Gun();

                                                Debug.Log("hit.collider.name == Troll");
                                            }

                                            if (hit.collider.gameObject.name == "Head")
                                            {

                                                if (Idnet.User.LoggedIn())
                                                {
                                                    dont_go.GetComponent<Dont_destroy>().count_headshot++;
                                                    dont_go.GetComponent<Dont_destroy>().Count_Headshot();

                                                }

                                                hit.collider.gameObject.GetComponent<Mob_part_body>().Damage_Shot_Gun_Head();

                                                Debug.Log("hit.collider.name == HEAD");
                                            }
                                        }
                                    }
                                }

                                // Pellet 3, the same steps with place_shoot_shot_gun3 and
                                // Direction_shot_gun3.
                                if (Physics.Raycast(place_shoot_shot_gun3.position, Direction_shot_gun3, out hit))
                                {
                                    Quaternion hitRotation = Quaternion.FromToRotation(Vector3.up, hit.normal);

                                    if (hit.distance <= 10)
                                    {
                                        Debug.Log("hit.distance <= 10");


                                        Debug.DrawRay(place_shoot_shot_gun3.position, Direction_shot_gun3, Color.green);
                                        if (hit.transform.tag != "Mob")
                                        {
                                            Transform metalHitss = Instantiate(metalHit, hit.point + (hit.normal * 0.001f), hitRotation) as Transform;

                                            metalHitss.parent = hit.transform;
                                        }

                                        if (hit.collider.tag == "Mob")
                                        {
                                            int rd = Random.Range(0, BloodHole.Length);
                                            int rd_part = Random.Range(0, partic_blood.Length);

                                            Transform hitts = Instantiate(BloodHole[rd], hit.point - Direction_shot_gun3 * 0.15f, point_fire.rotation) as Transform;
                                            Transform hitts_Blood = Instantiate(BloodSplatter[rd], hit.point, point_fire.rotation) as Transform;
                                            hitts.parent = hit.transform;
                                            Transform hitts_particl_blood = Instantiate(partic_blood[rd_part], hit.point, point_fire.rotation) as Transform;
                                            hitts_particl_blood.parent = hit.transform;

                                            if (hit.collider.gameObject.name != "Head")
                                            {
                                               hit.collider.gameObject.GetComponent<Mob_part_body>().Damage_Shot_Gun();
                                                Debug.Log("hit.collider.name == Troll");
                                            }

                                            if (hit.collider.gameObject.name == "Head")
                                            {

                                                if (Idnet.User.LoggedIn())
                                                {
                                                    dont_go.GetComponent<Dont_destroy>().count_headshot++;
                                                    dont_go.GetComponent<Dont_destroy>().Count_Headshot();

                                                }

                                                hit.collider.gameObject.GetComponent<Mob_part_body>().Damage_Shot_Gun_Head();

                                                Debug.Log("hit.collider.name == HEAD");
                                            }
                                        }
                                    }
                                }

                                // Pellet 4, the same steps with place_shoot_shot_gun4 and
                                // Direction_shot_gun4.
                                if (Physics.Raycast(place_shoot_shot_gun4.position, Direction_shot_gun4, out hit))
                                {
                                    Quaternion hitRotation = Quaternion.FromToRotation(Vector3.up, hit.normal);

                                    if (hit.distance <= 10)
                                    {
                                        Debug.Log("hit.distance <= 10");

                                        Debug.DrawRay(place_shoot_shot_gun4.position, Direction_shot_gun4, Color.green);
                                        if (hit.transform.tag != "Mob")
                                        {
                                            Transform metalHitss = Instantiate(metalHit, hit.point + (hit.normal * 0.001f), hitRotation) as Transform;

                                            metalHitss.parent = hit.transform;
                                        }

                                        if (hit.collider.tag == "Mob")
                                        {
                                            int rd = Random.Range(0, BloodHole.Length);
                                            int rd_part = Random.Range(0, partic_blood.Length);

                                            Transform hitts = Instantiate(BloodHole[rd], hit.point - Direction_shot_gun4 * 0.15f, point_fire.rotation) as Transform;
                                            Transform hitts_Blood = Instantiate(BloodSplatter[rd], hit.point, point_fire.rotation) as Transform;
                                            hitts.parent = hit.transform;
                                            Transform hitts_particl_blood = Instantiate(partic_blood[rd_part], hit.point, point_fire.rotation) as Transform;
                                            hitts_particl_blood.parent = hit.transform;

                                            if (hit.collider.gameObject.name != "Head")
                                            {
                                                hit.collider.gameObject.GetComponent<Mob_part_body>().Damage_Shot_Gun();
                                                Debug.Log("hit.collider.name == Troll");
                                            }

                                            if (hit.collider.gameObject.name == "Head")
                                            {

                                                if (Idnet.User.LoggedIn())
                                                {
                                                    dont_go.GetComponent<Dont_destroy>().count_headshot++;
                                                    dont_go.GetComponent<Dont_destroy>().Count_Headshot();

                                                }

                                                hit.collider.gameObject.GetComponent<Mob_part_body>().Damage_Shot_Gun_Head();

                                                Debug.Log("hit.collider.name == HEAD");
                                            }
                                        }
                                    }
                                }

                            }

                            else if (magazin_shot_gun == 0)
                            {
                                sounds_manager.GetComponent<Audio_Sounds_Manager>()._5();
                            }
                        }

                        else if (numbers_gun == 4)
                        {
                            // With an empty magazine a click calls _5() once per press, since the
                            // held-fire branch above needs ammo.
                            if (magazin_machine_gun == 0)
                            {
                                sounds_manager.GetComponent<Audio_Sounds_Manager>()._5();
                            }
                        }


                    } 

                // Walk/Run flags follow forward input. While the weapon is idle, m_IsWalking true
                // selects Walk and false selects Run, each flag written only when it differs.
                // While the weapon attacks, switches or reloads, both flags are cleared. A
                // vertical value between 0 and 0.5, or a negative one, leaves the flags as they
                // are.
                if (GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().vertical > 0.5f)
                {
                    if (numbers_gun == 1)
                    {
                        // The knife's clips use PutDownWeopon and GetWeapon instead of Put and
                        // Get, and the knife has no Reload flag.
                        if (!knife.GetComponent<Animator>().GetBool("Attack") & !knife.GetComponent<Animator>().GetBool("PutDownWeopon") & !knife.GetComponent<Animator>().GetBool("GetWeapon"))
                        {
                            if (GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().m_IsWalking)
                            {
                                if (knife.GetComponent<Animator>().GetBool("Run"))
                                {
                                    knife.GetComponent<Animator>().SetBool("Run", false);
                                }

                                if (!knife.GetComponent<Animator>().GetBool("Walk"))
                                {
                                    knife.GetComponent<Animator>().SetBool("Walk", true);
                                }
                            }

                            else if (!GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().m_IsWalking)
                            {
                                if (knife.GetComponent<Animator>().GetBool("Walk"))
                                {
                                    knife.GetComponent<Animator>().SetBool("Walk", false);
                                }

                                if (!knife.GetComponent<Animator>().GetBool("Run"))
                                {
                                    knife.GetComponent<Animator>().SetBool("Run", true);
                                }

                            }
                        }

                        if (knife.GetComponent<Animator>().GetBool("Attack") || knife.GetComponent<Animator>().GetBool("PutDownWeopon") || knife.GetComponent<Animator>().GetBool("GetWeapon"))
                        {
                            knife.GetComponent<Animator>().SetBool("Run", false);
                            knife.GetComponent<Animator>().SetBool("Walk", false);
                        }


                    }

                    else if (numbers_gun == 2)
                    {
                        if (!colt_M1911.GetComponent<Animator>().GetBool("Attack") & !colt_M1911.GetComponent<Animator>().GetBool("Put") & !colt_M1911.GetComponent<Animator>().GetBool("Get") & !colt_M1911.GetComponent<Animator>().GetBool("Reload"))
                        {
                            if (GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().m_IsWalking)
                            {
                                if (colt_M1911.GetComponent<Animator>().GetBool("Run"))
                                {
                                    colt_M1911.GetComponent<Animator>().SetBool("Run", false);
                                }

                                if (!colt_M1911.GetComponent<Animator>().GetBool("Walk"))
                                {
                                    colt_M1911.GetComponent<Animator>().SetBool("Walk", true);
                                }
                            }

                            else if (!GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().m_IsWalking)
                            {
                                if (colt_M1911.GetComponent<Animator>().GetBool("Walk"))
                                {
                                    colt_M1911.GetComponent<Animator>().SetBool("Walk", false);
                                }

                                if (!colt_M1911.GetComponent<Animator>().GetBool("Run"))
                                {
                                    colt_M1911.GetComponent<Animator>().SetBool("Run", true);
                                }

                            }
                        }

                        if (colt_M1911.GetComponent<Animator>().GetBool("Attack") || colt_M1911.GetComponent<Animator>().GetBool("Put") || colt_M1911.GetComponent<Animator>().GetBool("Get") || colt_M1911.GetComponent<Animator>().GetBool("Reload"))
                        {
                            colt_M1911.GetComponent<Animator>().SetBool("Run", false);
                            colt_M1911.GetComponent<Animator>().SetBool("Walk", false);
                        }


                    }

                    else if (numbers_gun == 3)
                    {
                        if (!shot_gun.GetComponent<Animator>().GetBool("Attack") & !shot_gun.GetComponent<Animator>().GetBool("Put") & !shot_gun.GetComponent<Animator>().GetBool("Get") & !shot_gun.GetComponent<Animator>().GetBool("Reload"))
                        {
                            if (GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().m_IsWalking)
                            {
                                if (shot_gun.GetComponent<Animator>().GetBool("Run"))
                                {
                                    shot_gun.GetComponent<Animator>().SetBool("Run", false);
                                }

                                if (!shot_gun.GetComponent<Animator>().GetBool("Walk"))
                                {
                                    shot_gun.GetComponent<Animator>().SetBool("Walk", true);
                                }
                            }

                            else if (!GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().m_IsWalking)
                            {
                                if (shot_gun.GetComponent<Animator>().GetBool("Walk"))
                                {
                                    shot_gun.GetComponent<Animator>().SetBool("Walk", false);
                                }

                                if (!shot_gun.GetComponent<Animator>().GetBool("Run"))
                                {
                                    shot_gun.GetComponent<Animator>().SetBool("Run", true);
                                }

                            }
                        }

                        if (shot_gun.GetComponent<Animator>().GetBool("Attack") || shot_gun.GetComponent<Animator>().GetBool("Put") || shot_gun.GetComponent<Animator>().GetBool("Get") || shot_gun.GetComponent<Animator>().GetBool("Reload"))
                        {
                            shot_gun.GetComponent<Animator>().SetBool("Run", false);
                            shot_gun.GetComponent<Animator>().SetBool("Walk", false);
                        }
                    }

                    else if (numbers_gun == 4)
                    {
                        if (!machine_gun.GetComponent<Animator>().GetBool("Attack") & !machine_gun.GetComponent<Animator>().GetBool("Put") & !machine_gun.GetComponent<Animator>().GetBool("Get") & !machine_gun.GetComponent<Animator>().GetBool("Reload"))
                        {
                            if (GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().m_IsWalking)
                            {
                                if (machine_gun.GetComponent<Animator>().GetBool("Run"))
                                {
                                    machine_gun.GetComponent<Animator>().SetBool("Run", false);
                                }

                                if (!machine_gun.GetComponent<Animator>().GetBool("Walk"))
                                {
                                    machine_gun.GetComponent<Animator>().SetBool("Walk", true);
                                }
                            }

                            else if (!GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().m_IsWalking)
                            {
                                if (machine_gun.GetComponent<Animator>().GetBool("Walk"))
                                {
                                    machine_gun.GetComponent<Animator>().SetBool("Walk", false);
                                }

                                if (!machine_gun.GetComponent<Animator>().GetBool("Run"))
                                {
                                    machine_gun.GetComponent<Animator>().SetBool("Run", true);
                                }

                            }
                        }

                        if (machine_gun.GetComponent<Animator>().GetBool("Attack") || machine_gun.GetComponent<Animator>().GetBool("Put") || machine_gun.GetComponent<Animator>().GetBool("Get") || machine_gun.GetComponent<Animator>().GetBool("Reload"))
                        {
                            if (machine_gun.GetComponent<Animator>().GetBool("Run"))
                            {
                                machine_gun.GetComponent<Animator>().SetBool("Run", false);
                            }

                            if (machine_gun.GetComponent<Animator>().GetBool("Walk"))
                            {
                                machine_gun.GetComponent<Animator>().SetBool("Walk", false);
                            }

                        }
                    }
                }

                // With no forward or backward input, both flags are cleared for the weapon in
                // hand; empty hands (0) have no Animator and are skipped.
                if (GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().vertical == 0)
                {
                    if (numbers_gun == 1)
                    {
                        if (knife.GetComponent<Animator>().GetBool("Walk"))
                        {
                            knife.GetComponent<Animator>().SetBool("Walk", false);
                        }

                        if (knife.GetComponent<Animator>().GetBool("Run"))
                        {
                            knife.GetComponent<Animator>().SetBool("Run", false);
                        }
                    }

                    else if (numbers_gun == 2)
                    {
                        if (colt_M1911.GetComponent<Animator>().GetBool("Walk"))
                        {
                            colt_M1911.GetComponent<Animator>().SetBool("Walk", false);
                        }

                        if (colt_M1911.GetComponent<Animator>().GetBool("Run"))
                        {
                            colt_M1911.GetComponent<Animator>().SetBool("Run", false);
                        }
                    }

                    else if (numbers_gun == 3)
                    {
                        if (shot_gun.GetComponent<Animator>().GetBool("Walk"))
                        {
                            shot_gun.GetComponent<Animator>().SetBool("Walk", false);
                        }

                        if (shot_gun.GetComponent<Animator>().GetBool("Run"))
                        {
                            shot_gun.GetComponent<Animator>().SetBool("Run", false);
                        }
                    }

                    else if (numbers_gun == 4)
                    {
                        if (machine_gun.GetComponent<Animator>().GetBool("Walk"))
                        {
                            machine_gun.GetComponent<Animator>().SetBool("Walk", false);
                        }

                        if (machine_gun.GetComponent<Animator>().GetBool("Run"))
                        {
                            machine_gun.GetComponent<Animator>().SetBool("Run", false);
                        }
                    }
                }
            }
            }
        }

    /// <summary>
    /// Ends the run: hides the crosshair, shows the blood and death canvases, disables both
    /// movement components and releases the cursor, then bumps the death counter when logged in
    /// before freezing time.
    /// </summary>
    public void Die()
    {
        aim_image.SetActive(false);
        Blood_Canvas.SetActive(true);
        Die_Canvas.SetActive(true);
        // Once these are disabled, the controller reads no more movement input and the player's
        // Update-driven movement stops.
        GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().enabled = false;
        GetComponent<CharacterController>().enabled = false;
        // The cursor is shown and unlocked again.
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;


        if (Idnet.User.LoggedIn())
        {
            dont_go.GetComponent<Dont_destroy>().count_dead++;
            dont_go.GetComponent<Dont_destroy>().Count_Dead();

        }


            // With Time.timeScale at 0, physics and scaled time stop, so every WaitForSeconds
            // still pending in this class's coroutines stops advancing.
            Time.timeScale = 0f;
        
        // Disabling the component stops Update, so no further input is read; it does not stop
        // running coroutines or calls to the public methods.
        this.enabled = false;
    }

    /// <summary>
    /// Writes hp to hp_text. At zero or below it clamps hp to 0, rewrites the text and calls Die,
    /// e.g. hp −15 shows "0".
    /// </summary>
    public void Update_UI_Frame()
 {
        hp_text.text = string.Empty + hp;
        if (hp <= 0)
        {
            hp = 0;
            hp_text.text = string.Empty + hp;

            Die();
        }


    }

    /// <summary>
    /// Knife to pistol: clears Walk/Run, raises change_gun, plays the put-down clip for 0.625 s,
    /// hides the knife, waits 0.2 s, then shows the pistol and hands over to Get_Pistol, which
    /// lowers change_gun 0.935 s later. The whole switch takes about 1.76 s.
    /// </summary>
    IEnumerator Out_Knife_In_Pistol()
    {
        if (knife.GetComponent<Animator>().GetBool("Walk"))
        {
            knife.GetComponent<Animator>().SetBool("Walk", false);
        }

        if (knife.GetComponent<Animator>().GetBool("Run"))
        {
            knife.GetComponent<Animator>().SetBool("Run", false);
        }

        Debug.Log("Out_Knife_In_Pistol()");

        // The lock is raised here because a switch key in Update does not raise it. It stays up
        // until the draw coroutine lowers it.
        change_gun = true;
        knife.GetComponent<Animator>().SetBool("PutDownWeopon", true);
        yield return new WaitForSeconds(0.625f);
        knife.GetComponent<Animator>().SetBool("PutDownWeopon", false);

        // The knife is hidden only after its put-down clip, and for the next 0.2 s no weapon is
        // visible.
        knife.SetActive(false);
        yield return new WaitForSeconds(0.2f);

        // The pistol is activated and Get set here; Get_Pistol sets them again and later clears
        // Get and change_gun.
        colt_M1911.SetActive(true);
        colt_M1911.GetComponent<Animator>().SetBool("Get", true);
        StartCoroutine(Get_Pistol());
        sounds_manager.GetComponent<Audio_Sounds_Manager>()._4();
        // Repeats the value Update already assigned when the key was pressed.
        numbers_gun = 2;
    }
    /// <summary>
    /// Knife to shot gun by the same steps. Get_Shot_Gun takes 1.042 s, so the switch lasts about
    /// 1.87 s.
    /// </summary>
    IEnumerator Out_Knife_In_Shot_Gun()
    {
        if (knife.GetComponent<Animator>().GetBool("Walk"))
        {
            knife.GetComponent<Animator>().SetBool("Walk", false);
        }

        if (knife.GetComponent<Animator>().GetBool("Run"))
        {
            knife.GetComponent<Animator>().SetBool("Run", false);
        }

        Debug.Log("Out_Knife_In_Shot_Gun()");

        change_gun = true;
        knife.GetComponent<Animator>().SetBool("PutDownWeopon", true);
        yield return new WaitForSeconds(0.625f);
        knife.GetComponent<Animator>().SetBool("PutDownWeopon", false);

        knife.SetActive(false);
        yield return new WaitForSeconds(0.2f);

        shot_gun.SetActive(true);
        shot_gun.GetComponent<Animator>().SetBool("Get", true);
        StartCoroutine(Get_Shot_Gun());
        sounds_manager.GetComponent<Audio_Sounds_Manager>()._4();
        numbers_gun = 3;
    }

    /// <summary>
    /// Knife to machine gun, timed like the shot gun switch at about 1.87 s.
    /// </summary>
    IEnumerator Out_Knife_In_Machine_Gun()
    {
        if (knife.GetComponent<Animator>().GetBool("Walk"))
        {
            knife.GetComponent<Animator>().SetBool("Walk", false);
        }

        if (knife.GetComponent<Animator>().GetBool("Run"))
        {
            knife.GetComponent<Animator>().SetBool("Run", false);
        }

        Debug.Log("Out_Knife_In_Machine_Gun()");

        change_gun = true;
        knife.GetComponent<Animator>().SetBool("PutDownWeopon", true);
        yield return new WaitForSeconds(0.625f);
        knife.GetComponent<Animator>().SetBool("PutDownWeopon", false);

        knife.SetActive(false);
        yield return new WaitForSeconds(0.2f);

        machine_gun.SetActive(true);
        machine_gun.GetComponent<Animator>().SetBool("Get", true);
        StartCoroutine(Get_Machine_Gun());
        sounds_manager.GetComponent<Audio_Sounds_Manager>()._4();
        numbers_gun = 4;
    }

    /// <summary>
    /// Pistol to knife: the pistol's Put clip runs 0.625 s, and Get_Knife lowers change_gun 0.833 s
    /// later, about 1.46 s in all.
    /// </summary>
    IEnumerator Out_Pistol_In_Knife()
    {
        if (colt_M1911.GetComponent<Animator>().GetBool("Walk"))
        {
            colt_M1911.GetComponent<Animator>().SetBool("Walk", false);
        }

        if (colt_M1911.GetComponent<Animator>().GetBool("Run"))
        {
            colt_M1911.GetComponent<Animator>().SetBool("Run", false);
        }

        Debug.Log("Out_Pistol_In_Knife()");

        change_gun = true;
        colt_M1911.GetComponent<Animator>().SetBool("Put", true);
        yield return new WaitForSeconds(0.625f);

        // The pistol is hidden and the knife shown in the same step, with no empty gap like the
        // one after the knife's put-away.
        colt_M1911.SetActive(false);
        knife.SetActive(true);
        StartCoroutine(Get_Knife());
        sounds_manager.GetComponent<Audio_Sounds_Manager>()._4();
        numbers_gun = 1;
    }

    /// <summary>
    /// Pistol to shot gun: 0.625 s put-away plus the 1.042 s draw.
    /// </summary>
    IEnumerator Out_Pistol_In_Shot_Gun()
    {
        if (colt_M1911.GetComponent<Animator>().GetBool("Walk"))
        {
            colt_M1911.GetComponent<Animator>().SetBool("Walk", false);
        }

        if (colt_M1911.GetComponent<Animator>().GetBool("Run"))
        {
            colt_M1911.GetComponent<Animator>().SetBool("Run", false);
        }

        Debug.Log("Out_Pistol_In_Shot_Gun()");

        change_gun = true;
        colt_M1911.GetComponent<Animator>().SetBool("Put", true);
        yield return new WaitForSeconds(0.625f);

        colt_M1911.SetActive(false);
        shot_gun.SetActive(true);
        StartCoroutine(Get_Shot_Gun());
        sounds_manager.GetComponent<Audio_Sounds_Manager>()._4();
        numbers_gun = 3;
    }

    IEnumerator Out_Pistol_In_Machine_Gun()
    {
        if (colt_M1911.GetComponent<Animator>().GetBool("Walk"))
        {
            colt_M1911.GetComponent<Animator>().SetBool("Walk", false);
        }

        if (colt_M1911.GetComponent<Animator>().GetBool("Run"))
        {
            colt_M1911.GetComponent<Animator>().SetBool("Run", false);
        }

        Debug.Log("Out_Pistol_In_Machine_Gun()");

        change_gun = true;
        colt_M1911.GetComponent<Animator>().SetBool("Put", true);
        yield return new WaitForSeconds(0.625f);

        colt_M1911.SetActive(false);
        machine_gun.SetActive(true);
        StartCoroutine(Get_Machine_Gun());
        sounds_manager.GetComponent<Audio_Sounds_Manager>()._4();
        numbers_gun = 4;
    }

    /// <summary>
    /// The shot gun and machine gun put-away clips are waited on for 0.833 s instead of the
    /// pistol's 0.625 s; the steps otherwise match the pistol transitions.
    /// </summary>
    IEnumerator Out_Shot_Gun_In_Knife()
    {
        if (shot_gun.GetComponent<Animator>().GetBool("Walk"))
        {
            shot_gun.GetComponent<Animator>().SetBool("Walk", false);
        }

        if (shot_gun.GetComponent<Animator>().GetBool("Run"))
        {
            shot_gun.GetComponent<Animator>().SetBool("Run", false);
        }
        Debug.Log("Out_Shot_Gun_In_Knife()");

        change_gun = true;
        shot_gun.GetComponent<Animator>().SetBool("Put", true);
        yield return new WaitForSeconds(0.833f);

        shot_gun.SetActive(false);
        knife.SetActive(true);
        StartCoroutine(Get_Knife());
        sounds_manager.GetComponent<Audio_Sounds_Manager>()._4();
        numbers_gun = 1;
    }

    IEnumerator Out_Shot_Gun_In_Pistol()
    {
        if (shot_gun.GetComponent<Animator>().GetBool("Walk"))
        {
            shot_gun.GetComponent<Animator>().SetBool("Walk", false);
        }

        if (shot_gun.GetComponent<Animator>().GetBool("Run"))
        {
            shot_gun.GetComponent<Animator>().SetBool("Run", false);
        }
        Debug.Log("Out_Shot_Gun_In_Pistol()");

        change_gun = true;
        shot_gun.GetComponent<Animator>().SetBool("Put", true);
        yield return new WaitForSeconds(0.833f);

        shot_gun.SetActive(false);
        colt_M1911.SetActive(true);
        StartCoroutine(Get_Pistol());
        sounds_manager.GetComponent<Audio_Sounds_Manager>()._4();
        numbers_gun = 2;
    }

    IEnumerator Out_Shot_Gun_In_Machine_Gun()
    {
        if (shot_gun.GetComponent<Animator>().GetBool("Walk"))
        {
            shot_gun.GetComponent<Animator>().SetBool("Walk", false);
        }

        if (shot_gun.GetComponent<Animator>().GetBool("Run"))
        {
            shot_gun.GetComponent<Animator>().SetBool("Run", false);
        }
        Debug.Log("Out_Shot_Gun_In_Machine_Gun()");

        change_gun = true;
        shot_gun.GetComponent<Animator>().SetBool("Put", true);
        yield return new WaitForSeconds(0.833f);

        shot_gun.SetActive(false);
        machine_gun.SetActive(true);
        StartCoroutine(Get_Machine_Gun());
        sounds_manager.GetComponent<Audio_Sounds_Manager>()._4();
        numbers_gun = 4;
    }

    /// <summary>
    /// Machine gun to shot gun: 0.833 s put-away, then the 1.042 s draw, with change_gun held up
    /// through both, about 1.88 s.
    /// </summary>
    IEnumerator Out_Machine_Gun_In_Shot_Gun()
    {
        if (machine_gun.GetComponent<Animator>().GetBool("Walk"))
        {
            machine_gun.GetComponent<Animator>().SetBool("Walk", false);
        }

        if (machine_gun.GetComponent<Animator>().GetBool("Run"))
        {
            machine_gun.GetComponent<Animator>().SetBool("Run", false);
        }
        Debug.Log("Out_Machine_Gun_In_Shot_Gun()");

        change_gun = true;
        machine_gun.GetComponent<Animator>().SetBool("Put", true);
        yield return new WaitForSeconds(0.833f);

        machine_gun.SetActive(false);
        shot_gun.SetActive(true);
        StartCoroutine(Get_Shot_Gun());
        sounds_manager.GetComponent<Audio_Sounds_Manager>()._4();
        numbers_gun = 3;
    }

    IEnumerator Out_Machine_Gun_In_Pistol()
    {
        if (machine_gun.GetComponent<Animator>().GetBool("Walk"))
        {
            machine_gun.GetComponent<Animator>().SetBool("Walk", false);
        }

        if (machine_gun.GetComponent<Animator>().GetBool("Run"))
        {
            machine_gun.GetComponent<Animator>().SetBool("Run", false);
        }
        Debug.Log("Out_Machine_Gun_In_Pistol()");

        change_gun = true;
        machine_gun.GetComponent<Animator>().SetBool("Put", true);
        yield return new WaitForSeconds(0.833f);

        machine_gun.SetActive(false);
        colt_M1911.SetActive(true);
        StartCoroutine(Get_Pistol());
        sounds_manager.GetComponent<Audio_Sounds_Manager>()._4();
        numbers_gun = 2;
    }

    IEnumerator Out_Machine_Gun_In_Knife()
    {
        if (machine_gun.GetComponent<Animator>().GetBool("Walk"))
        {
            machine_gun.GetComponent<Animator>().SetBool("Walk", false);
        }

        if (machine_gun.GetComponent<Animator>().GetBool("Run"))
        {
            machine_gun.GetComponent<Animator>().SetBool("Run", false);
        }
        Debug.Log("Out_Machine_Gun_In_Knife()");

        change_gun = true;
        machine_gun.GetComponent<Animator>().SetBool("Put", true);
        yield return new WaitForSeconds(0.833f);

        machine_gun.SetActive(false);
        knife.SetActive(true);
        StartCoroutine(Get_Knife());
        sounds_manager.GetComponent<Audio_Sounds_Manager>()._4();
        numbers_gun = 1;
    }

    /// <summary>
    /// Draws the knife: shows the crosshair, runs GetWeapon for 0.833 s, then lowers change_gun.
    /// </summary>
    IEnumerator Get_Knife()
    {
        knife.SetActive(true);

        // The panel is hidden only when it is showing; the knife has no ammo counts to display.
        if (panel_ammo.activeSelf)
        {
            panel_ammo.SetActive(false);
        }

        // While GetWeapon is true, Update's walk/run code, when it runs, clears Walk and Run
        // instead of setting them.
        knife.GetComponent<Animator>().SetBool("GetWeapon", true);
        aim_image.SetActive(true);
        yield return new WaitForSeconds(0.833f);

        // Input resumes after the 0.833 s draw.
        change_gun = false;
        knife.GetComponent<Animator>().SetBool("GetWeapon", false);


    }

    /// <summary>
    /// Draws the pistol: shows and fills the ammo panel, starts the Get clip, calls _2() after
    /// 0.635 s, waits 0.3 s more, then clears Get and lowers change_gun.
    /// </summary>
    IEnumerator Get_Pistol()
    {
        if (!panel_ammo.activeSelf)
        {
            panel_ammo.SetActive(true);
        }

        // The counts are written before the model appears, so the panel does not show another
        // weapon's numbers during the draw.
        Update_Frame_Ammo_Pistol();

        colt_M1911.SetActive(true);
        colt_M1911.GetComponent<Animator>().SetBool("Get", true);
        aim_image.SetActive(true);

        yield return new WaitForSeconds(0.635f);

        // Called partway through the draw, 0.635 s in.
        sounds_manager.GetComponent<Audio_Sounds_Manager>()._2();

        yield return new WaitForSeconds(0.3f);

        colt_M1911.GetComponent<Animator>().SetBool("Get", false);


        // Input resumes 0.935 s after the draw started.
        change_gun = false;

    }

    /// <summary>
    /// Same as Get_Pistol with the shot gun's counts and a first wait of 0.742 s, 1.042 s in total.
    /// </summary>
    IEnumerator Get_Shot_Gun()
    {
        if (!panel_ammo.activeSelf)
        {
            panel_ammo.SetActive(true);
        }

        Update_Frame_Ammo_Shot_Gun();

        shot_gun.SetActive(true);
        shot_gun.GetComponent<Animator>().SetBool("Get", true);
        aim_image.SetActive(true);

        yield return new WaitForSeconds(0.742f);

        sounds_manager.GetComponent<Audio_Sounds_Manager>()._2();

        yield return new WaitForSeconds(0.3f);

        shot_gun.GetComponent<Animator>().SetBool("Get", false);


        change_gun = false;

    }

    /// <summary>
    /// Same as Get_Shot_Gun with the machine gun's counts and the same 1.042 s timing.
    /// </summary>
    IEnumerator Get_Machine_Gun()
    {
        if (!panel_ammo.activeSelf)
        {
            panel_ammo.SetActive(true);
        }

        Update_Frame_Ammo_Machine_Gun();

        machine_gun.SetActive(true);
        machine_gun.GetComponent<Animator>().SetBool("Get", true);
        aim_image.SetActive(true);

        yield return new WaitForSeconds(0.742f);

        sounds_manager.GetComponent<Audio_Sounds_Manager>()._2();

        yield return new WaitForSeconds(0.3f);

        machine_gun.GetComponent<Animator>().SetBool("Get", false);


        change_gun = false;

    }

    /// <summary>
    /// Pistol reload: after 3 s the _2() call runs, and 0.25 s later the rounds move from spare to
    /// magazine, the ammo UI refreshes, and the lock and Reload flag drop, 3.25 s in all.
    /// </summary>
    IEnumerator Reload_Pistol()
    {

        if (Idnet.User.LoggedIn())
        {

            // The counter moves at the start of the reload, although the rounds move only 3.25 s
            // later.
            dont_go.GetComponent<Dont_destroy>().recharged++;
            dont_go.GetComponent<Dont_destroy>().Count_Recharged();

        }

        yield return new WaitForSeconds(3f);
        sounds_manager.GetComponent<Audio_Sounds_Manager>()._2();

        yield return new WaitForSeconds(0.25f);

        // Rounds needed to fill 8. If the spares cannot cover it, all of them are loaded: 3 loaded
        // with 4 spare gives 7 and 0. Otherwise the magazine is filled and the rest stays spare: 3
        // loaded with 20 spare gives 8 and 15.
        int required_cartridges = 8 - magazin_colt_m1911;

        // An exact match takes this branch: 3 loaded with 5 spare loads all 5 and leaves 0, the
        // same result as filling to 8.
        if (required_cartridges >= spare_cartridges_colt_m1911)
        {
            magazin_colt_m1911 += spare_cartridges_colt_m1911;
            spare_cartridges_colt_m1911 = 0;
        }

        else if (required_cartridges < spare_cartridges_colt_m1911)
        {
            magazin_colt_m1911 = 8;
            spare_cartridges_colt_m1911 -= required_cartridges;
        }

        // Refreshed before unlocking, so the UI shows the new counts by the time firing is
        // allowed.
        Update_Frame_Ammo_Pistol();

        change_gun = false;
        // Update's walk/run code checks this flag, so Walk and Run can be set again only after it
        // is cleared.
        colt_M1911.GetComponent<Animator>().SetBool("Reload", false);

    }

    /// <summary>
    /// Shot gun reload: 1.645 s, then 0.2 s, 1.845 s in all, with the same transfer rule as the
    /// pistol.
    /// </summary>
    IEnumerator Reload_Shot_Gun()
    {
        if (Idnet.User.LoggedIn())
        {
            dont_go.GetComponent<Dont_destroy>().recharged++;
            dont_go.GetComponent<Dont_destroy>().Count_Recharged();
        }


        yield return new WaitForSeconds(1.645f);
        sounds_manager.GetComponent<Audio_Sounds_Manager>()._2();

        yield return new WaitForSeconds(0.2f);

        int required_cartridges = 8 - magazin_shot_gun;

        if (required_cartridges >= spare_cartridges_shot_gun)
        {
            magazin_shot_gun += spare_cartridges_shot_gun;
            spare_cartridges_shot_gun = 0;
        }

        else if (required_cartridges < spare_cartridges_shot_gun)
        {
            magazin_shot_gun = 8;
            spare_cartridges_shot_gun -= required_cartridges;
        }

        Update_Frame_Ammo_Shot_Gun();

        change_gun = false;
        shot_gun.GetComponent<Animator>().SetBool("Reload", false);


    }

    /// <summary>
    /// Machine gun reload: 1.05 s, then 0.2 s, 1.25 s in all.
    /// </summary>
    IEnumerator Reload_Machine_Gun()
    {
        if (Idnet.User.LoggedIn())
        {
            dont_go.GetComponent<Dont_destroy>().recharged++;
            dont_go.GetComponent<Dont_destroy>().Count_Recharged();
        }

        yield return new WaitForSeconds(1.05f);
        sounds_manager.GetComponent<Audio_Sounds_Manager>()._2();

        yield return new WaitForSeconds(0.2f);

        // Same rule with capacity 30: 12 loaded with 100 spare needs 18, giving 30 and 82; 12
        // loaded with 10 spare gives 22 and 0.
        int required_cartridges = 30 - magazin_machine_gun;

        if (required_cartridges >= spare_cartridges_machine_gun)
        {
            magazin_machine_gun += spare_cartridges_machine_gun;
            spare_cartridges_machine_gun = 0;
        }

        else if (required_cartridges < spare_cartridges_machine_gun)
        {
            magazin_machine_gun = 30;
            spare_cartridges_machine_gun -= required_cartridges;
        }

        Update_Frame_Ammo_Machine_Gun();

        change_gun = false;
        machine_gun.GetComponent<Animator>().SetBool("Reload", false);


    }

    /// <summary>
    /// Runs once per pistol shot started from Update, and Update starts it only with at least one
    /// round loaded, so the magazine does not go below 0 here. After 0.533 s it lowers change_gun
    /// and clears Attack.
    /// </summary>
    IEnumerator Pause_Fire_Pistol()
    {

        // One round is spent, and the text and bar are refreshed at once, before the cooldown.
        magazin_colt_m1911 -= 1;
        Update_Frame_Ammo_Pistol();

        sounds_manager.GetComponent<Audio_Sounds_Manager>()._0();

        // Each shot widens the crosshair to its maximum. By the earliest next pistol shot 0.533 s
        // later it has decayed to about 0.15, so that shot goes straight if the player stands
        // still.
        aim_scale = aim_scale_verybig;
        
        // The flash coroutine is started, not awaited, so its 0.15 s overlaps the cooldown.
        StartCoroutine(Pause_Fire_Particle_Pistol());

        yield return new WaitForSeconds(0.533f);

        // Lowering the lock re-enables all input in Update, so the next action can start on the
        // next frame.
        change_gun = false;

        colt_M1911.GetComponent<Animator>().SetBool("Attack", false);


    }

    /// <summary>
    /// Shot gun cooldown: one round spent for all four pellets, a _9() call, the widened crosshair,
    /// the muzzle flash, and 0.533 s before the next pull.
    /// </summary>
    IEnumerator Pause_Fire_Shot_Gun()
    {


        magazin_shot_gun -= 1;

        Update_Frame_Ammo_Shot_Gun();

        sounds_manager.GetComponent<Audio_Sounds_Manager>()._9();
        aim_scale = aim_scale_verybig;

        StartCoroutine(Pause_Fire_Particle_Shot_Gun());

        yield return new WaitForSeconds(0.533f);

        change_gun = false;

        shot_gun.GetComponent<Animator>().SetBool("Attack", false);

    }

    /// <summary>
    /// The 0.292 s wait sets the automatic fire rate. The decrement pairs with the magazine check
    /// in Update, so a held button stops firing at 0.
    /// </summary>
    IEnumerator Pause_Fire_Machine_Gun()
    {


        magazin_machine_gun -= 1;
        Update_Frame_Ammo_Machine_Gun();

        sounds_manager.GetComponent<Audio_Sounds_Manager>()._9();
        aim_scale = aim_scale_verybig;

        StartCoroutine(Pause_Fire_Particle_Machine_Gun());

        yield return new WaitForSeconds(0.292f);

        change_gun = false;

        machine_gun.GetComponent<Animator>().SetBool("Attack", false);
    }

    /// <summary>
    /// Writes the pistol counts to the shared ammo texts and sets the x scale of
    /// pistol_backgraund_energy from a fixed table that grows with the count, 0 for empty and about
    /// 1 for 8. A count outside 0 to 8 leaves the scale as it was.
    /// </summary>
    public void Update_Frame_Ammo_Pistol()
    {
        Ammo_magazin.text = string.Empty + magazin_colt_m1911;
        Ammo_spare_cartridges.text = string.Empty + spare_cartridges_colt_m1911;

        if (magazin_colt_m1911 == 0)
        {
            // An empty magazine collapses the bar to zero width on x.
            pistol_backgraund_energy.transform.localScale =  new Vector3(0, 1, 1);
    }

        else if (magazin_colt_m1911 == 1)
        {
            pistol_backgraund_energy.transform.localScale = new Vector3(0.1252196f, 1, 1);
        }

        else if (magazin_colt_m1911 == 2)
        {
            pistol_backgraund_energy.transform.localScale = new Vector3(0.245f, 1, 1);
        }

        else if (magazin_colt_m1911 == 3)
        {
            pistol_backgraund_energy.transform.localScale = new Vector3(0.377f, 1, 1);
        }

        else if (magazin_colt_m1911 == 4)
        {
            pistol_backgraund_energy.transform.localScale = new Vector3(0.5108981f, 1, 1);
        }

        else if (magazin_colt_m1911 == 5)
        {
            pistol_backgraund_energy.transform.localScale = new Vector3(0.6278679f, 1, 1);
        }

        else if (magazin_colt_m1911 == 6)
        {
            pistol_backgraund_energy.transform.localScale = new Vector3(0.7553672f, 1, 1);
        }

        else if (magazin_colt_m1911 == 7)
        {
            pistol_backgraund_energy.transform.localScale = new Vector3(0.8898096f, 1, 1);
        }

        else if (magazin_colt_m1911 == 8)
        {
            pistol_backgraund_energy.transform.localScale = new Vector3(1.002119f, 1, 1);
        }
    }

    /// <summary>
    /// Writes only the shot gun counts; no bar is adjusted.
    /// </summary>
    public void Update_Frame_Ammo_Shot_Gun()
    {
        Ammo_magazin.text = string.Empty + magazin_shot_gun;
        Ammo_spare_cartridges.text = string.Empty + spare_cartridges_shot_gun;

    

    }

    /// <summary>
    /// Writes only the machine gun counts; no bar is adjusted.
    /// </summary>
    public void Update_Frame_Ammo_Machine_Gun()
    {
        Ammo_magazin.text = string.Empty + magazin_machine_gun;
        Ammo_spare_cartridges.text = string.Empty + spare_cartridges_machine_gun;

    

    }

    /// <summary>
    /// Knife swing: after 0.25 s the crosshair widens and _6() is called, after 0.3 s more a ray is
    /// cast, 0.7 s later Attack is cleared, and 0.1 s after that change_gun drops, 1.35 s per
    /// swing.
    /// </summary>
    IEnumerator Pause_Kick_Knife()
    {

        // Wind-up; the Attack clip set by Update is already playing during this wait.
        yield return new WaitForSeconds(0.25f);

        aim_scale = aim_scale_verybig;
        sounds_manager.GetComponent<Audio_Sounds_Manager>()._6();

        yield return new WaitForSeconds(0.3f);

        Ray forwardRay = new Ray(point_fire.position, Vector3.forward);
        RaycastHit hit;

        // Uses point_fire.forward with no offset, so the knife ignores aim_scale.
        if (Physics.Raycast(point_fire.position, point_fire.forward, out hit))
        {
            // Only hits within 1.9 units count; farther hits and misses produce neither sound nor
            // damage.
            if (hit.distance <= 1.9f)
            {
                print("hit.distance <= 1.9");

                Vector3 fwd = point_fire.TransformDirection(Vector3.forward) * 10;


                Debug.DrawRay(point_fire.position, fwd, Color.green);
                // A mob hit places a blood hole and particles on the mob, calls _7() and applies
                // Damage_Knife; the knife has no head variant.
                if (hit.collider.tag == "Mob")
                {
                    int rd = Random.Range(0, BloodHole.Length);
                    int rd_part = Random.Range(0, partic_blood.Length);

                    // The hole is placed 0.15 units back from the hit point along point_fire's
                    // forward.
                    Transform hitts = Instantiate(BloodHole[rd], hit.point - point_fire.forward * 0.15f, point_fire.rotation) as Transform;
                    hitts.parent = hit.transform;

                    Transform hitts_particl_blood = Instantiate(partic_blood[rd_part], hit.point, point_fire.rotation) as Transform;
                    hitts_particl_blood.parent = hit.transform;
                    sounds_manager.GetComponent<Audio_Sounds_Manager>()._7();

                    // The struck collider must carry a Mob_part_body, as with gun hits.
                    hit.collider.gameObject.GetComponent<Mob_part_body>().Damage_Knife();

                    Debug.Log("Ударил ножом моба");
                }

                // Anything else within reach calls _8() instead, and no decal is placed.
                if (hit.collider.tag != "Mob")
                {

                    sounds_manager.GetComponent<Audio_Sounds_Manager>()._8();

                    Debug.Log("Ударил НЕ в моба");

                }
            }
        }

        yield return new WaitForSeconds(0.7f);

        // Attack is cleared 1.25 s after the click, and change_gun follows 0.1 s later, so
        // Update's walk/run handling resumes only then.
        knife.GetComponent<Animator>().SetBool("Attack", false);

        yield return new WaitForSeconds(0.1f);
        change_gun = false;


    }

    /// <summary>
    /// The effect object is active for 0.15 s per shot. With the machine gun's 0.292 s cooldown,
    /// each flash ends before the next one starts.
    /// </summary>
    IEnumerator Pause_Fire_Particle_Machine_Gun()
    {
        part_fire_machine_gun.SetActive(true);
        yield return new WaitForSeconds(0.15f);
        part_fire_machine_gun.SetActive(false);

    }

    IEnumerator Pause_Fire_Particle_Shot_Gun()
    {
        part_fire_shot_gun.SetActive(true);
        yield return new WaitForSeconds(0.15f);
        part_fire_shot_gun.SetActive(false);

    }

    IEnumerator Pause_Fire_Particle_Pistol()
    {
        part_fire_pistol.SetActive(true);
        yield return new WaitForSeconds(0.15f);
        part_fire_pistol.SetActive(false);

    }

    /// <summary>
    /// Adds 50 hp capped at 100: 30 becomes 80. hp_text is not refreshed here.
    /// </summary>
    public void Get_medical_Kit()
    {
        hp += 50;

        // The clamp comes after the add, so 60 + 50 = 110 is stored as 100.
        if(hp > 100)
        {
            hp = 100;
        }
    }

    /// <summary>
    /// Adds 10 hp with the same cap: 95 becomes 100.
    /// </summary>
    public void Get_first_aid_set()
    {
        hp += 10;

        if (hp > 100)
        {
            hp = 100;
        }
    }

    /// <summary>
    /// Clears Walk and Run on the Animator of every owned weapon, then starts Deactiv_anim to clear
    /// them again 0.15 s later, so a flag Update sets in between is cleared too. Each owned flag
    /// needs its weapon GameObject assigned.
    /// </summary>
    public void Deactiv_All_Anim()
    {
        if (knife_bool)
        {
            if (knife.GetComponent<Animator>().GetBool("Run"))
            {
                knife.GetComponent<Animator>().SetBool("Run", false);
            }

            if (knife.GetComponent<Animator>().GetBool("Walk"))
            {
                knife.GetComponent<Animator>().SetBool("Walk", false);
            }
        }

        if (pistol_bool)
        {
            if (colt_M1911.GetComponent<Animator>().GetBool("Run"))
            {
                colt_M1911.GetComponent<Animator>().SetBool("Run", false);
            }

            if (colt_M1911.GetComponent<Animator>().GetBool("Walk"))
            {
                colt_M1911.GetComponent<Animator>().SetBool("Walk", false);
            }
        }

        if (shotgun_bool)
        {
            if (shot_gun.GetComponent<Animator>().GetBool("Run"))
            {
                shot_gun.GetComponent<Animator>().SetBool("Run", false);
            }

            if (shot_gun.GetComponent<Animator>().GetBool("Walk"))
            {
                shot_gun.GetComponent<Animator>().SetBool("Walk", false);
            }
        }

        if (machine_bool)
        {
            if (machine_gun.GetComponent<Animator>().GetBool("Run"))
            {
                machine_gun.GetComponent<Animator>().SetBool("Run", false);
            }

            if (machine_gun.GetComponent<Animator>().GetBool("Walk"))
            {
                machine_gun.GetComponent<Animator>().SetBool("Walk", false);
            }
        }

        // The second pass runs 0.15 s later.
        StartCoroutine(Deactiv_anim());
            
    }

    /// <summary>
    /// Repeats the clearing pass of Deactiv_All_Anim for the same owned weapons.
    /// </summary>
    IEnumerator Deactiv_anim()
    {
        // This wait uses scaled time, so at Time.timeScale 0 it does not end.
        yield return new WaitForSeconds(0.15f);

        if (knife_bool)
        {
            if (knife.GetComponent<Animator>().GetBool("Run"))
            {
                knife.GetComponent<Animator>().SetBool("Run", false);
            }

            if (knife.GetComponent<Animator>().GetBool("Walk"))
            {
                knife.GetComponent<Animator>().SetBool("Walk", false);
            }
        }

        if (pistol_bool)
        {
            if (colt_M1911.GetComponent<Animator>().GetBool("Run"))
            {
                colt_M1911.GetComponent<Animator>().SetBool("Run", false);
            }

            if (colt_M1911.GetComponent<Animator>().GetBool("Walk"))
            {
                colt_M1911.GetComponent<Animator>().SetBool("Walk", false);
            }
        }

        if (shotgun_bool)
        {
            if (shot_gun.GetComponent<Animator>().GetBool("Run"))
            {
                shot_gun.GetComponent<Animator>().SetBool("Run", false);
            }

            if (shot_gun.GetComponent<Animator>().GetBool("Walk"))
            {
                shot_gun.GetComponent<Animator>().SetBool("Walk", false);
            }
        }

        if (machine_bool)
        {
            if (machine_gun.GetComponent<Animator>().GetBool("Run"))
            {
                machine_gun.GetComponent<Animator>().SetBool("Run", false);
            }

            if (machine_gun.GetComponent<Animator>().GetBool("Walk"))
            {
                machine_gun.GetComponent<Animator>().SetBool("Walk", false);
            }
        }

    }

}
