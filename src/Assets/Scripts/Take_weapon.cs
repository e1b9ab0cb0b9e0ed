/*
 * A rotating pickup: when the object named Player enters its trigger, it grants the first flagged
 * item in the order knife, pistol, shotgun, machine gun, pistol ammo, spawns the pickup sound and
 * destroys itself. Weapons are taken only if the player lacks them, so one the player already owns
 * stays on the ground, while pistol ammo is always taken.
 */
using UnityEngine;
using UnityEngine.UI;

public class Take_weapon : MonoBehaviour {

	public bool knife;
	public bool pistol;
	public bool shotgun;
	public bool machine;
	public bool patrons_pistol;
	public bool patrons_shotgun;
	public bool patrons_machine;
	public GameObject audio_weapon_pickup;
	public GameObject point_boss;
	public Text zadanie;

	void Update () {

		// Spins about the local z axis at 50 degrees per second, kept frame-rate independent by
		// Time.deltaTime.
		transform.Rotate(new Vector3(0.0f, 0.0f, 50.0f * Time.deltaTime));


	}
	void OnTriggerEnter(Collider other){
		if (other.name == "Player") {
			if (knife) {
				if (!other.gameObject.GetComponent<Player> ().knife_bool) {
					other.gameObject.GetComponent<Player> ().knife_bool = true;
					Instantiate (audio_weapon_pickup, transform.position, transform.rotation);
					Destroy (gameObject);
				}
			}
			else if (pistol) {
				if (!other.gameObject.GetComponent<Player> ().pistol_bool) {
					other.gameObject.GetComponent<Player> ().pistol_bool = true;
					Instantiate (audio_weapon_pickup, transform.position, transform.rotation);
					Destroy (gameObject);
				}
			}
			else if (shotgun) {
				if (!other.gameObject.GetComponent<Player> ().shotgun_bool) {
					other.gameObject.GetComponent<Player> ().shotgun_bool = true;
					Instantiate (audio_weapon_pickup, transform.position, transform.rotation);
					Destroy (gameObject);
				}
			}
			else if (machine) {
				if (!other.gameObject.GetComponent<Player> ().machine_bool) {
					other.gameObject.GetComponent<Player> ().machine_bool = true;					
					Instantiate (audio_weapon_pickup, transform.position, transform.rotation);

					// The machine gun pickup also activates point_boss and replaces the objective
					// text.
					point_boss.SetActive (true);
					zadanie.text = "- Beat off all monsters";
					Destroy (gameObject);
				}
			}
			else if (patrons_pistol) {
				// Adds 16 spare cartridges on each pickup, with no cap applied here.
				other.gameObject.GetComponent<Player> ().spare_cartridges_colt_m1911 += 16;
				Instantiate (audio_weapon_pickup, transform.position, transform.rotation);
				Destroy (gameObject);
			}
		}
	}
}
