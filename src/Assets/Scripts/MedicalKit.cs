/*
 * Turns a spinning pickup into a healing item. When the object named Player enters its trigger, it
 * may bump a usage counter, then gives the player a medical kit or first aid set depending on the
 * inspector flags. It then refreshes the player's UI, spawns a pickup sound object and destroys
 * itself.
 */
using UnityEngine;

public class MedicalKit : MonoBehaviour 
{
    public bool Madical_kit;
    
    public bool first_aid_set;

    public GameObject audio_weapon_pickup;

    GameObject dont_go;

	void Start () 
    {
        dont_go = GameObject.Find("Dont_destroy");
	}
	
	void Update () 
	{
        // Turns 50 degrees per second about its own Y axis, the same at any frame rate.
        transform.Rotate(new Vector3(0, 50 * Time.deltaTime, 0));
	}
    
    void OnTriggerEnter(Collider other)
    {
        
        
        if (other.name == "Player")
        {
            if (Idnet.User.LoggedIn())
            {
                dont_go.GetComponent<Dont_destroy>().count_medical_use++;

                dont_go.GetComponent<Dont_destroy>().Count_Medical_Use();
            }

            // Madical_kit takes priority if both flags are set. With neither flag set the kit
            // stays in the scene, but the counter above has already been bumped on this entry.
            if (Madical_kit == true)
            {
                other.gameObject.GetComponent<Player>().Get_medical_Kit();
                
                other.gameObject.GetComponent<Player>().Update_UI_Frame();
                
                Instantiate(audio_weapon_pickup,transform.position,transform.rotation);

                Destroy(this.gameObject);
                
            }
            else if (first_aid_set == true)
            {
                other.gameObject.GetComponent<Player>().Get_first_aid_set();
                
                other.gameObject.GetComponent<Player>().Update_UI_Frame();
                
                Instantiate(audio_weapon_pickup,transform.position,transform.rotation);

                Destroy(this.gameObject);
                
            }
                
                
                
            
        }
    }
}
