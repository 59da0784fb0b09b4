using UnityEngine;

// The part of QuickRopesTestScript2 that its other piece uses: the attach point the fake rope pulls toward.
public partial class QuickRopesTestScript2 : MonoBehaviour
{
    private Vector3 currentFakeRopeAttachPoint;
}
