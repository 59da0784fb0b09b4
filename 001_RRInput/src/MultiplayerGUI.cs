using UnityEngine;

/// <summary>
/// The online match's own GUI on this computer: the message and timer of the start countdown.
/// </summary>
public class MultiplayerGUI : MonoBehaviour
{
	[Tooltip("The countdown message and timer shown before an online race starts")]
	public UILabel countdownMessageAndTimerText;
}
