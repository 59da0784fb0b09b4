/*
 * On Start, moves this object under a shared holder object named after nameOfParentObject. An
 * existing holder is reused if GameObject.Find can locate it, which only finds active objects, and
 * a new one is created otherwise.
 */
using UnityEngine;

public class CreateAndAssignParentOnStart : MonoBehaviour {
    private static string parentSuffix = "-parent";
	public string nameOfParentObject;
	private string tempholder;
	
	void Start () {
	//Find or create parent holder
	tempholder = nameOfParentObject + parentSuffix;
	Debug.Log("FINDING TEMPHOLDER USING SLOW ASS FUNCTION");
	var theObject = GameObject.Find(tempholder);
	if (theObject != null) {
            transform.parent = theObject.transform;
	}
	else { 
	    transform.parent = new GameObject(tempholder).transform;
	}
	}
}
