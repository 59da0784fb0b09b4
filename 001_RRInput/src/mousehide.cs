/*
 * Hides the system cursor once when this component starts, and nothing here shows it again.
 */
using UnityEngine;

public class mousehide : MonoBehaviour
{

	// Use this for initialization

	void Start ()
	{
		Cursor.visible = false;

	}
}
