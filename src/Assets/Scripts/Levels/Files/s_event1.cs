/*
 * Quest and dialog controller on the player. Each quest step opens a dialog on go_canvas, freezes
 * the player and game time, sets the task line and enables or disables scene objects. Report
 * methods, called by the Zad checkers and pickups, retarget the shared Point_Zadanie marker to the
 * next hand-in. Update closes a dialog on Enter unless the pause canvas reports a pause, and
 * returns to the menu after the final step. level_now picks where a scene starts, and Dont_destroy
 * holds the achievement flags.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class s_event1 : MonoBehaviour {

    /// <summary>
    /// Read in Start: 1 opens the controls help and 2 runs Level4_Start, while 3 and 4 only set the
    /// task text; other values set nothing.
    /// </summary>
    public byte level_now;

    public GameObject go_canvas;

    public Text dialog,text_zadanie;
    public GameObject go_knife_lvl1;
    /// <summary>
    /// Shared marker whose Point_Zadanie.number is rewritten by the report methods and
    /// Level4_Start, and read in Update to detect the last step.
    /// </summary>
    public GameObject point_zadanie;

    //lvl1
    public GameObject check_count_mobs_zad1;
    public GameObject door_zad2;

    //lvl2
    public GameObject pekal_medical;
    public GameObject[] mobs_security_eggs;
    public GameObject check_count_mobs_zad3;
    public GameObject pic;
    public GameObject door_zad3;

    //lvl3
    public GameObject[] mobs_lvl2_zad4;
    public GameObject check_count_mobs_zad4;
    public GameObject razv_key;
    public GameObject door_lvl_2_3;
    public GameObject shot_gun;

    //lvl4
    public GameObject[] mobs_lvl2_zad5;
    public GameObject avtomat;
    public GameObject door_vulkan;
    public GameObject kletka;
    public Transform sound_open_kletka;
    /// <summary>
    /// Found in Start after the level branch; only the achievement code in Zadanie5_complate and
    /// Zadanie6_complate uses it.
    /// </summary>
    GameObject dont_go;

    GameObject go_pause;

    /// <summary>
    /// True while a dialog is open; the step methods set it, and Update clears it on Enter.
    /// </summary>
    public bool activ_dialog;

    void Start()
    {
        // Update reads this object's Pause component whenever a dialog is being closed.
        go_pause = GameObject.Find("Canvas_Pause");

        if (level_now == 1)
        {
            Help_Start_Input();
        }
        if(level_now == 2)
        {
            Level4_Start();
        }
        if (level_now == 3)
        {
            text_zadanie.text = "- Go on a footpath";
        }
        if(level_now == 4)
        {
            text_zadanie.text = "- Find the boy";
        }

        dont_go = GameObject.Find("Dont_destroy");
    }

    void Update()
    {
        if (activ_dialog)
        {
            // Update still runs while Time.timeScale is 0, so this key check works even though the
            // dialog froze the game.
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                // Enter is ignored while paused, so the dialog stays open and the player stays
                // frozen until the pause ends.
                if (!go_pause.GetComponent<Pause>().pause)
                {
                    dialog.text = "";
                    Activ_Player();
                    go_canvas.SetActive(false);
                    activ_dialog = false;
                    //check to menu
                    if(point_zadanie.GetComponent<Point_Zadanie>().number == 10)
                    {
                        SceneManager.LoadScene("Menu");
                    }
                }
            }
        }
    }


    /// <summary>
    /// Every dialog step keeps the same order: freeze the player, flag the dialog and show the
    /// canvas, then set the text. Pressing Enter in Update undoes the first three.
    /// </summary>
    public void Help_Start_Input()
    {
        Deactiv_Player();
        activ_dialog = true;
        go_canvas.SetActive(true);

        dialog.text = "For movement use \"WADS\" or \"ZQSD\" . Run by pressing \"Shift\". \"space\" - to spring. \"R\" - recharge.  \"ESC/P\" - a pause. \"F\"-fullscreen.\"M\" - achievements. Once available, select a weapon by using \"1 \", \"2 \", \"3 \", \"4 \". Use the Mouse to aim and attack.";

        text_zadanie.text = "- Approach the forester";
    }

    /// <summary>
    /// Also enables the axe pickup and the Zad1 checker, which starts polling the garden mobs.
    /// </summary>
    public void Zadanie1()
    {
        Deactiv_Player();
        activ_dialog = true;
        go_canvas.SetActive(true);

        dialog.text = "Forester \n Hi, traveler! I see you wield no weapon... That is bad. Complete my quest and I will grand you a mighty axe! Kill all murloks in my garden, so I could let my domestic animals into the shelter. Jump to the shelter from a big stone, but first grab the axe which I left in the center of the monument! Look for it there! After you take it - press \"1 \" to get the axe from the backpack. Good luck!";
        text_zadanie.text = "- Destroy all murloks in this garden";
        go_knife_lvl1.SetActive(true);
        check_count_mobs_zad1.SetActive(true);
    }
    /// <summary>
    /// Called by Zad1 when its list empties; number 3 makes the reactivated marker run
    /// Zadanie1_complate.
    /// </summary>
    public void Zadanie1_report()
    {
        text_zadanie.text = "- Return to the forester";
        point_zadanie.GetComponent<Point_Zadanie>().number = 3;
        point_zadanie.SetActive(true);
    }
    public void Zadanie1_complate()
    {
        Deactiv_Player();
        activ_dialog = true;
        go_canvas.SetActive(true);

        dialog.text = "Oooo's forester \n... I look you complete the quest! Thanks for the help! You can keep my axe as a token of gratitude. Not against to execute one more assignment? On the neighboring estate there is a nest of big lizards. They are deadly, but judging by that as you dealt with murloka - this is not for you, not yet! Bring me their eggs from a nest. I already opened a door!";
        text_zadanie.text = "- Find and Collect Lizards Eggs";
        // Hiding door_zad2 opens the path for the egg quest, which Zad2 reports.
        door_zad2.SetActive(false);
    }
    public void Zadanie2_report()
    {
        text_zadanie.text = "- Return to the forester";
        point_zadanie.GetComponent<Point_Zadanie>().number = 4;
        point_zadanie.SetActive(true);
    }
    public void Zadanie2_complate()
    {
        Deactiv_Player();
        activ_dialog = true;
        go_canvas.SetActive(true);

        dialog.text = "Forester \n Excellent eggs! Take the gun and the first-aid kit on the center of the monument, and replenish your health! Wanderer, I had a trouble... My son is lost! Can you help me finding him? I am afraid that he will be eaten by monsters. If you find him, send him immediately home! Ekhkh... Monsters are roaming free, kill all of them and come back for the key of the city gates! ";
        text_zadanie.text = "- Eliminate all monsters";
        // The egg guards are hidden first; then the Zad3 object is enabled before Active_Mobs, so
        // its listed mobs appear while Zad3 starts counting them.
        for (int a = 0; a < mobs_security_eggs.Length; a++)
        {
            mobs_security_eggs[a].SetActive(false);
        }
        check_count_mobs_zad3.SetActive(true);
        check_count_mobs_zad3.GetComponent<Zad3>().Active_Mobs();
        pekal_medical.SetActive(true);
    }
    public void Zadanie3_report()
    {
        text_zadanie.text = "- Return to the forester and get the key";
        point_zadanie.GetComponent<Point_Zadanie>().number = 5;
        point_zadanie.SetActive(true);
    }
    public void Zadanie3_complate()
    {
        Deactiv_Player();
        activ_dialog = true;
        go_canvas.SetActive(true);

        dialog.text = "Forester \n At last everything worked well! Hold the key and a photo of my son. And now you can go and look for my son! Thanks, wanderer! ";
        text_zadanie.text = "- Open the gate";
        pic.SetActive(true);
        // Opening this Door_zad3 lets the player leave the level through it.
        door_zad3.GetComponent<Door_zad3>().closed = false;
    }

    /// <summary>
    /// Entry step for level_now 2. It sets the marker to 6 so the next touch starts Zadanie4, but
    /// it does not reactivate the marker.
    /// </summary>
    public void Level4_Start()
    {
        Deactiv_Player();
        activ_dialog = true;
        go_canvas.SetActive(true);

        dialog.text = "Ahead there is some huge person, it is necessary to approach him, perhaps he knows that that about the lost boy.";

        text_zadanie.text = "- Approach the big person";
        point_zadanie.GetComponent<Point_Zadanie>().number = 6;
    }
    public void Zadanie4()
    {
        Deactiv_Player();
        activ_dialog = true;
        go_canvas.SetActive(true);

        dialog.text = "Bolky person \n Hi! Call me, Alist. My house was occupied by ogre and various monsters. I can't even take away the important things from my house... Ogre have placed tents near him so you won't pass by. I see you have a weapon ti fight them. Eliminate them and I will present you a shot-gun!";
        text_zadanie.text = "- Eliminate all monsters";
        check_count_mobs_zad4.SetActive(true);
        // Same order as Zadanie2_complate: the checker object is enabled, then its mobs are
        // activated.
        check_count_mobs_zad4.GetComponent<Zad4>().Active_Mobs();
    }
    public void Zadanie4_report()
    {
        text_zadanie.text = "- Return to a giant and claim the shot-gun";
        point_zadanie.GetComponent<Point_Zadanie>().number = 7;
        point_zadanie.SetActive(true);
    }
    public void Zadanie4_complate()
    {
        Deactiv_Player();
        activ_dialog = true;
        go_canvas.SetActive(true);

        dialog.text = "Giant \n Wow! Really my yard is pure now. Take this shot-gun! You speak of lost boy Lesnika? I know something. Ogre have dragged away somewhere to the city! I can help you more, but first find my adjustable spanner, which is inside the city. ";
        text_zadanie.text = "- Find an adjustable spanner in the city";
        shot_gun.SetActive(true);
        razv_key.SetActive(true);
        for(int a = 0; a < mobs_lvl2_zad5.Length; a++)
        {
            mobs_lvl2_zad5[a].SetActive(true);
        }
    }
    public void Zadanie5_report()
    {
        text_zadanie.text = "- Return to the giant and get more information";
        point_zadanie.GetComponent<Point_Zadanie>().number = 8;
        point_zadanie.SetActive(true);
    }
    public void Zadanie5_complate()
    {
        Deactiv_Player();
        activ_dialog = true;
        go_canvas.SetActive(true);

        dialog.text = "Giant \n At last, my tool is finally here and I am able to work now! So... now an information about the land. I saw as he was pulled to the country by a flying woman. I have never seen scarier creature ever before! Here, hold a key from city gate. Be careful!";
        text_zadanie.text = "- Open the city gate";
        // Clears closed on the second Door_zad3, so entering it advances to the next level.
        door_lvl_2_3.GetComponent<Door_zad3>().closed = false;

        //achievement
        if (Idnet.User.LoggedIn() && dont_go.GetComponent<Dont_destroy>().assistant == false)
        {
            dont_go.GetComponent<Dont_destroy>().assistant = true;
            dont_go.GetComponent<Dont_destroy>().Assistant();
        }
    }
    public void Zadanie6()
    {
        Deactiv_Player();
        activ_dialog = true;
        go_canvas.SetActive(true);

        dialog.text = "At last someone has come for me! I sit here for 2 days... The flying monster will come now! Perhaps he will note come alone! Here, take this automatic machine and defeat all monsters!";
        text_zadanie.text = "- Take the automatic machine";

        // door_vulkan stays active from here until Zadanie6_complate hides it.
        door_vulkan.SetActive(true);
        avtomat.SetActive(true);
    }
    public void Zadanie6_report()
    {
        text_zadanie.text = "- Approach the boy";
        // Number 10 also serves as the end marker checked in Update.
        point_zadanie.GetComponent<Point_Zadanie>().number = 10;
        point_zadanie.SetActive(true);
    }
    public void Zadanie6_complate()
    {
        Deactiv_Player();
        activ_dialog = true;
        go_canvas.SetActive(true);

        dialog.text = "Hurrah! You overcame all of them! Thank you very much! Now I can will return to the father! I ran! And you can have a rest a little now. I am sure that you still will have adventures further! ";
        text_zadanie.text = "";
        door_vulkan.SetActive (false);
        // Enabling the Animator on kletka lets its animation run, and the sound prefab is spawned
        // at the player's position.
        kletka.GetComponent<Animator>().enabled = true;
        Instantiate(sound_open_kletka, transform.position, transform.rotation);
        // The cursor is made visible ahead of the return to Menu when this dialog closes.
        Cursor.visible = true;

        //achievement
        if (!dont_go.GetComponent<Dont_destroy>().rescuer && Idnet.User.LoggedIn())
        {
            dont_go.GetComponent<Dont_destroy>().rescuer = true;
            dont_go.GetComponent<Dont_destroy>().Rescuer();
        }
        // Score and achievements are sent on every completion while logged in, unlike the one-time
        // rescuer flag above.
        if (Idnet.User.LoggedIn())
        {
            dont_go.GetComponent<Dont_destroy>().Hightscore();
            dont_go.GetComponent<Dont_destroy>().Achievements();
        }
    }


    //STOP PLAYER & ACTIVE
    public void Deactiv_Player()
    {
        GetComponent<CharacterController>().enabled = false;
        GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().enabled = false;
        Time.timeScale = 0;
    }
    /// <summary>
    /// Restores timeScale to exactly 1, not to any earlier value.
    /// </summary>
    public void Activ_Player()
    {
        GetComponent<CharacterController>().enabled = true;
        GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().enabled = true;
        Time.timeScale = 1;
    }
}
