using UnityEngine;

/// <summary>
/// What an advanced car's obstacle casts found this update: the cast straight ahead, and the fans of casts offset to its
/// left and right (index 0 is the outermost, the last index the one next to the car). The car AI looks for a free cast
/// on either side to pick the way to steer around what is ahead.
/// </summary>
public class ForwardRayCastResults
{
    /// <summary>One cast: whether it hit, and what.</summary>
    public struct CastResult
    {
        public bool hit;
        public RaycastHit hitInfo;
    }

    /// <summary>Casts on each side of the car.</summary>
    private const int CastsPerSide = 9;

    public CastResult forwardHitInfo;
    public readonly CastResult[] leftHitInfoArray = new CastResult[CastsPerSide];
    public readonly CastResult[] rightHitInfoArray = new CastResult[CastsPerSide];

    /// <summary>
    /// Forgets the last update's casts: nothing counts as hit until cast again.
    /// </summary>
    public void NullifyHitInfos()
    {
        forwardHitInfo = new CastResult();
        for (int i = 0; i < CastsPerSide; i++)
        {
            leftHitInfoArray[i] = new CastResult();
            rightHitInfoArray[i] = new CastResult();
        }
    }
}
