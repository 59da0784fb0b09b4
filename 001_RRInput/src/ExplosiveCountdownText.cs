using UnityEngine;

/// <summary>
/// The canvas that shows the fuse countdown of a droppable explosive; the weapon keeps a reference to it.
/// </summary>
public class ExplosiveCountdownText : MonoBehaviour {
}
