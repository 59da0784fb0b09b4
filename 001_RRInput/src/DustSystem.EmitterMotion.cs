using UnityEngine;

// The part of DustSystem that its other piece uses: where the emitter was last frame and its smoothed velocity.
public partial class DustSystem : MonoBehaviour {
  private Vector3 velocity;
  private Vector3 previousPosition;
}
