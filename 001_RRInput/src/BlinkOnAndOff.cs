/*
 * Fades a sprite between full and 30% alpha by real time: 0.4 s at full, then 0.25 s dimmed,
 * repeating, so the blink carries on even when time scale is zero.
 */
using UnityEngine;

public class BlinkOnAndOff : MonoBehaviour
{
	public		UISprite		spriteToMakeBlink;

	const float TimeBlinkedOn = 0.4f;
	const float TimeBlinkedOff = 0.25f;

	bool blinkedOn = true;
	/// <summary>
	/// Starting at the lowest float puts the first Update past the 0.4 s mark, so the sprite dims
	/// on the very first frame.
	/// </summary>
	float momentOfLastBlinkChangeState = -float.MaxValue;

	void Update ()
	{
		if (this.blinkedOn) {
			if (Time.realtimeSinceStartup > this.momentOfLastBlinkChangeState + TimeBlinkedOn) {
				this.momentOfLastBlinkChangeState = Time.realtimeSinceStartup;
				this.spriteToMakeBlink.color = new Color (this.spriteToMakeBlink.color.r, this.spriteToMakeBlink.color.g, this.spriteToMakeBlink.color.b, 0.3f);
				this.blinkedOn = false;
			}
		} else {
			if (Time.realtimeSinceStartup > this.momentOfLastBlinkChangeState + TimeBlinkedOff) {
				this.momentOfLastBlinkChangeState = Time.realtimeSinceStartup;
				this.spriteToMakeBlink.color = new Color (this.spriteToMakeBlink.color.r, this.spriteToMakeBlink.color.g, this.spriteToMakeBlink.color.b, 1);
				this.blinkedOn = true;
			}
		}
	}
}
