/*
 * Spins cachetransform about world Z at 500 degrees per second, scaled by frame time.
 */
using UnityEngine;

public class RotateUtil : MonoBase {

	// Update is called once per frame
	void Update () {
        cachetransform.Rotate(500 * Time.deltaTime * Vector3.forward, Space.World);
	}
}
