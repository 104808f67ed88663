/*
 * Spins its object 0.2 degrees per fixed step while moving it around an ellipse, 1.6 wide and 1
 * tall, centred on its starting position.
 */
using UnityEngine;

public class Spinning : MonoBehaviour {

    Vector3 initialPos;

    private void Awake() {
        initialPos = transform.position;
    }


    private void FixedUpdate() {
        transform.Rotate(0, 0, 0.2f);
        transform.position = initialPos + new Vector3(1.6f*Mathf.Sin(Time.time),1f * Mathf.Cos(Time.time) , 0);
    }
}
