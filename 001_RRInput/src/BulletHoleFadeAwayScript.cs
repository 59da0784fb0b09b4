/*
 * Fades a bullet hole's material alpha linearly to zero over three seconds, then disables itself;
 * Start records the starting color and per-second rate that each Update uses.
 */
using UnityEngine;

public class BulletHoleFadeAwayScript : MonoBehaviour 
{
	public MeshRenderer bulletHoleMesh;


	private const float fadeOutTime = 3;

	private float fadeOutPercentPerSecond;


	private Color originalBulletHoleMeshColor;


	private float currentAlphaLevel;


	public void Start ()
	{
		if (bulletHoleMesh == null)
		{
			// Disabling here keeps Update from using a null mesh.
			base.enabled = false;
		}
		else
		{
			originalBulletHoleMeshColor = bulletHoleMesh.material.color;
			currentAlphaLevel = originalBulletHoleMeshColor.a;
			// For example, a starting alpha of 0.9 fades at 0.3 per second.
			fadeOutPercentPerSecond = currentAlphaLevel / fadeOutTime;
		}
	}



	public void Update () 
	{
		FadeOutBulletHole();
	}


	//make the bullet hole transparent
	private void FadeOutBulletHole()
	{
		currentAlphaLevel -= fadeOutPercentPerSecond * Time.deltaTime;
		bulletHoleMesh.material.color = new Color( originalBulletHoleMeshColor.r, originalBulletHoleMeshColor.g,originalBulletHoleMeshColor.b, currentAlphaLevel );

		// The final frame can leave alpha slightly below zero.
		if (currentAlphaLevel <= 0)
		{
			//disable script
			base.enabled = false;
		}
	}

}
