using UnityEngine;

/// <summary>
/// Holds a reference to the parent object of a group of side objects.
/// </summary>
public class SideObjectDisabler: MonoBehaviour
{
    public GameObject parentOfSideObjects;
}
