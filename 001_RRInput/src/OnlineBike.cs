using System;

/// <summary>
/// A bike of online play: the same entry as a garage bike (sprite, prefab, lock condition).
/// </summary>
[Serializable]
public class OnlineBike : GarageBike
{
}
