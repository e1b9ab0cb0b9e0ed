/*
 * Keeps one object alive across scene loads that holds the chosen level, the sound flag and play
 * counters, and sends Idnet achievement unlocks and a highscore from them. Each Count_ method
 * compares one counter with its target and unlocks on a match. No method here changes a counter,
 * so a field must be raised elsewhere before its method can unlock anything. Assistant and Rescuer
 * unlock without a count.
 */
using UnityEngine;

public class Dont_destroy : MonoBehaviour
{
    public string app_id;

    public byte level = 1;
    public bool sound = true;

    public int count_kill;
    public int kill_mobs;
    public int count_headshot;
    public int count_dead;
    public int recharged;
    public int count_medical_use;

    public bool assistant;
    public bool rescuer;

    //achievements: name, key, how many
    const string killer = "Killer", killer_key = "f3c1a6b2e9d04c7a"; const int killer_need = 25;
    const string sniper = "Sniper", sniper_key = "8b2d4e6f1a3c5b7d"; const int sniper_need = 10;
    const string immortal = "Immortal", immortal_key = "2e4f6a8c0b1d3e5f"; const int immortal_need = 3;
    const string recharger = "Recharger", recharger_key = "9a7c5e3b1d2f4a6c"; const int recharger_need = 20;
    const string doctor = "Doctor", doctor_key = "4d6b8f0a2c4e6a8b"; const int doctor_need = 5;
    const string assistant_name = "Assistant", assistant_key = "7e9a1c3e5b7d9f1a";
    const string rescuer_name = "Rescuer", rescuer_key = "1b3d5f7a9c2e4b6d";

    void Awake()
    {
        // The rename lets Pause and Preloader find this object with
        // GameObject.Find("Dont_destroy"); Idnet is initialized with app_id here, before any
        // unlock call.
        name = "Dont_destroy";
        DontDestroyOnLoad(gameObject);
        Idnet.I.Initialize(app_id);
    }

    public void Count_Kill()
    {
        Unlock_Count(count_kill, killer_need, killer, killer_key);
    }
    public void Count_Headshot()
    {
        Unlock_Count(count_headshot, sniper_need, sniper, sniper_key);
    }
    public void Count_Dead()
    {
        Unlock_Count(count_dead, immortal_need, immortal, immortal_key);
    }
    public void Count_Recharged()
    {
        Unlock_Count(recharged, recharger_need, recharger, recharger_key);
    }
    public void Count_Medical_Use()
    {
        Unlock_Count(count_medical_use, doctor_need, doctor, doctor_key);
    }
    public void Assistant()
    {
        Idnet.I.UnlockAchievement(new Idnet.AchievementUnlocker(assistant_name, assistant_key));
    }
    public void Rescuer()
    {
        Idnet.I.UnlockAchievement(new Idnet.AchievementUnlocker(rescuer_name, rescuer_key));
    }

    public void Hightscore()
    {
        // The score posted is kill_mobs, not count_kill.
        Idnet.I.PostHighscore(kill_mobs);
    }
    public void Achievements()
    {
        Idnet.I.ListAchievements();
    }

    /// <summary>
    /// This tests equality, not &gt;=, so the unlock is sent only when the count is exactly at its
    /// target. With killer_need 25, Count_Kill unlocks at 25 and does nothing at 24 or 26.
    /// </summary>
    void Unlock_Count(int count, int need, string achievement, string key)
    {
        if (count == need)
        {
            Idnet.I.UnlockAchievement(new Idnet.AchievementUnlocker(achievement, key));
        }
    }
}
