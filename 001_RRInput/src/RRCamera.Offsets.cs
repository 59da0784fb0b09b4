using System;
using UnityEngine;

// The part of RRCamera that its other piece uses: the camera's offsets and the debug trailer-capture state.
public partial class RRCamera : MonoBehaviour
{
	Vector3 defaultLocalPosForAspectRatio;
	Vector3 currentNitroCameraOffset;

	Vector3 DEBUG_ModifiedTrailerCameraPosition;
	Vector3[] DEBUG_savedPositionsOfActiveRRParticipants = new Vector3[0];
	Quaternion[] DEBUG_savedRotationsOfActiveRRParticipants = new Quaternion[0];

	/// <summary>
	/// Fades the view out, runs the change that should happen unseen (moving the rider), then fades back in; the whole
	/// takes the given time.
	/// </summary>
	public void FadeOutFadeInSoTransform(float duration, Action whileFadedOut)
	{
		GUIManager.FadeOut(duration * 0.5f, () =>
		{
			if (whileFadedOut != null)
			{
				whileFadedOut();
			}
			GUIManager.FadeIn(duration * 0.5f);
		});
	}
}
