/*
 * Only sets a half-transparent black gizmo and adds no trigger behaviour.
 */
using UnityEngine;

public class DisableObjectZone : TriggerZone
{
	protected override Color GizmoColor
	{
		get
		{
			return new Color(0f, 0f, 0f, 0.5f);
		}
	}
}
