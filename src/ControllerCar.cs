/*
 * Sets the Rigidbody mass of the object tagged "Player" every frame from two flags: 2000 while
 * race is held, 4000 while only brake is held, otherwise 5000. UI pointer down/up handlers set and
 * clear these flags.
 */
using UnityEngine;

public class ControllerCar : MonoBehaviour {
    // Start is called before the first frame update
    public GameObject Car;
    bool racepressedbutton;
    bool brakepressedbutton;
    void Start () {

    }

    // Update is called once per frame
    void Update () {
        // Looked up again each frame, so any Car set in the Inspector is replaced.
        Car = GameObject.FindGameObjectWithTag ("Player");
        // Race wins when both buttons are held.
        if (racepressedbutton) {
            Car.GetComponent<Rigidbody> ().mass = 2000;
            // Drag is set only here, so it stays 0.05 after the first race press.
            Car.GetComponent<Rigidbody> ().drag = 0.05f;
        } else if (brakepressedbutton) {
            Car.GetComponent<Rigidbody> ().mass = 4000;
        } else {
            Car.GetComponent<Rigidbody> ().mass = 5000;
        }
    }

    public void RacePressedpointerdown () {

        racepressedbutton = true;
    }
    public void RacePressedpointerup () {

        racepressedbutton = false;
    }

    public void brakePressedpointerdown () {

        brakepressedbutton = true;
    }
    public void brakePressedpointerup () {

        brakepressedbutton = false;
    }
}
