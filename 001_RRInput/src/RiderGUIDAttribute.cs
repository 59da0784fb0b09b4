using UnityEngine;

// This attribute displays a button next to the public string that it's connected to. Upon being clicked, the button will generate
// a new GUID and assign it to that string.
public class RiderGUIDAttribute : PropertyAttribute
{
}
