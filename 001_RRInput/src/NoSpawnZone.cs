/*
 * Registers each instance in a static list in Awake and removes it in OnDestroy. The list is
 * exposed read-only, along with the zone's BoxCollider.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

public class NoSpawnZone : TriggerZone
{
	protected override Color GizmoColor
	{
		get
		{
			return new Color(1f, 0f, 0f, 0.3f);
		}
	}

	public BoxCollider BoxCollider
	{
		get
		{
			// The collider is looked up once and then cached.
			if (this.boxCollider == null)
			{
				this.boxCollider = base.GetComponent<BoxCollider>();
			}
			return this.boxCollider;
		}
	}

	public static ReadOnlyCollection<NoSpawnZone> AllInstances
	{
		get
		{
			// The wrapper is created once and stays a live view of the list, so later additions
			// and removals show through it.
			if (NoSpawnZone.allInstancesRO == null)
			{
				NoSpawnZone.allInstancesRO = NoSpawnZone.allInstances.AsReadOnly();
			}
			return NoSpawnZone.allInstancesRO;
		}
	}

	private void Awake()
	{
		NoSpawnZone.allInstances.Add(this);
	}

	private void OnDestroy()
	{
		NoSpawnZone.allInstances.Remove(this);
	}

	private static List<NoSpawnZone> allInstances = new List<NoSpawnZone>();

	private BoxCollider boxCollider;

	private static ReadOnlyCollection<NoSpawnZone> allInstancesRO;
}
