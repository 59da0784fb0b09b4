/*
 * On Start, moves this object to the scene root and prefixes its name with the old parent's name,
 * for example "Crate" under "Props" becomes "Props-Crate".
 */
using UnityEngine;

public class DeparentOnStartScript : MonoBehaviour {
	// Use this for initialization
	void Start () {
		if (transform.parent != null) {
			gameObject.name = transform.parent.name + "-" + name;
			transform.parent = null;
		}
	}
}
