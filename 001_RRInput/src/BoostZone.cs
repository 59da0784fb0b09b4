using UnityEngine;

public class BoostZone : TriggerZone
{
	protected override Color GizmoColor
	{
		get
		{
			return new Color(0.4f, 0f, 1f, 0.3f);
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		RRBike component = other.transform.GetComponent<RRBike>();
		if (component != null)
		{
			base.StartCoroutine(component.BoostZonePush(0.3f));
		}
	}
}
