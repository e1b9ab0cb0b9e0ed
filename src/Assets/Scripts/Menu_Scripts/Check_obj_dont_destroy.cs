/*
 * On Awake, spawns original_dont_destroy at this position only when GameObject.Find finds no
 * object named "Dont_destroy".
 */
using UnityEngine;

public class Check_obj_dont_destroy : MonoBehaviour {


    GameObject obj_dont_destroy;

    public Transform original_dont_destroy;
    void Awake()
    {
        obj_dont_destroy = GameObject.Find("Dont_destroy");
        if(obj_dont_destroy == null)
        {
            Instantiate(original_dont_destroy, transform.position, transform.rotation);
        }
    }
}
