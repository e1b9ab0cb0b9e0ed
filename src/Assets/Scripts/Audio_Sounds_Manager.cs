/*
 * Plays sound effects on demand. Each public method _0 through _9 takes the clip at its own index
 * in sounds, stores it in now_play and plays it through the AudioSource fetched from the same
 * GameObject in Start.
 */
using UnityEngine;

public class Audio_Sounds_Manager : MonoBehaviour {

	public AudioClip[] sounds;
    public AudioClip now_play;
    
    private AudioSource this_audio_sourse;
	
	void Start () 
	{
	    this_audio_sourse = GetComponent<AudioSource>();
	}
	
	void Update () 
	{
	
	}

    /// <summary>
    /// Start must have run first, or this_audio_sourse is still null. PlayOneShot layers the clip
    /// over whatever the source is already playing instead of replacing it. sounds needs at least
    /// index plus one entries, or the lookup throws.
    /// </summary>
    public void _0()
    {
        now_play = sounds[0];
        
        this_audio_sourse.PlayOneShot(now_play);
        
    }

    public void _1()
    {
        
        now_play = sounds[1];
        
        this_audio_sourse.PlayOneShot(now_play);
    }

    public void _2()
    {
        
        now_play = sounds[2];
        
        this_audio_sourse.PlayOneShot(now_play);
    }

    public void _3()
    {
        now_play = sounds[3];
        
        this_audio_sourse.PlayOneShot(now_play);
    }

    public void _4()
    {
        now_play = sounds[4];
        
        this_audio_sourse.PlayOneShot(now_play);
    }

    public void _5()
    {
        now_play = sounds[5];
        
        this_audio_sourse.PlayOneShot(now_play);
    }

    public void _6()
    {
        now_play = sounds[6];
        
        this_audio_sourse.PlayOneShot(now_play);
    }

    public void _7()
    {
        now_play = sounds[7];
        
        this_audio_sourse.PlayOneShot(now_play);
    }

    public void _8()
    {
        now_play = sounds[8];
        
        this_audio_sourse.PlayOneShot(now_play);
    }

    public void _9()
    {
        now_play = sounds[9];
        
        this_audio_sourse.PlayOneShot(now_play);
    }
}
