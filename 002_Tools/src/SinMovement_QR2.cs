/*
 * Moves the object along x between -5 and 5, with y and z at 0, repeating about every 12.6
 * seconds.
 */
using UnityEngine;

public class SinMovement_QR2 : MonoBehaviour {

	private void Update () {
        transform.position = new Vector3 (Mathf.Sin (Time.time * 0.5f) * 5f, 0f, 0f);
	}
}
