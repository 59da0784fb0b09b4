/*
 * Holds the previous and current gamepad snapshots for one player, shifting them at most once per
 * frame.
 */
using UnityEngine;

namespace BradaNo.Tools.Input.XInput {
    internal class XInputState {
        public readonly XInputDotNetPure.PlayerIndex playerIndex;
        public XInputDotNetPure.GamePadState previous;
        public XInputDotNetPure.GamePadState current;
        public int lastUpdateFrame = -1;

        public XInputState(XInputDotNetPure.PlayerIndex playerIndex) {
            this.playerIndex = playerIndex;
        }

        public void Update() {
            // The frame guard keeps several callers in one frame from copying current into
            // previous again, which would erase press and release edges; the initial -1 lets the
            // first call always read.
            if (Time.frameCount > lastUpdateFrame) {
                lastUpdateFrame = Time.frameCount;
                previous = current;
                current = XInputDotNetPure.GamePad.GetState(playerIndex, XInputDotNetPure.GamePadDeadZone.None);
            }
        }
    }
}
