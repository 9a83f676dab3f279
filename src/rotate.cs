/*
 * Each frame while rotateActive is set, spins the object by rotateAmount times rotateSpeed and
 * moves it along its own up axis.
 */
using UnityEngine;

public class rotate : MonoBehaviour {
	public Vector3 rotateAmount;
	public bool rotateActive = true;
	public float rotateSpeed = 40f;
	public float movespeed = 0.5f;

	// Update is called once per frame
	void Update () {
		if(rotateActive)
		{
			// Scaling by Time.deltaTime makes this per second: rotateAmount (0,1,0) at speed 40
			// turns 40 degrees each second.
			transform.Rotate(rotateAmount * Time.deltaTime * rotateSpeed);
			transform.Translate(Vector3.up * Time.deltaTime * movespeed);
		}
	}
}
