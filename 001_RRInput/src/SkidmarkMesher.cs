using UnityEngine;

/// <summary>
/// The skid-mark mesh of a bike's wheels; the bike keeps a reference to it.
/// </summary>
public class SkidmarkMesher : MonoBehaviour {
}
