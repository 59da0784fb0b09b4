using System.Linq;
using UnityEngine;

/// <summary>What the engine sends in a level, since nothing is simulated: trigger messages.</summary>
public static class Engine
{
	/// <summary>The other collider enters the trigger: every component of the trigger's object is told.</summary>
	public static void TriggerEnter(Component trigger, Collider other)
	{
		foreach (MonoBehaviour part in trigger.GetComponents<MonoBehaviour>().ToArray()) Player.SendMessageTo(part, "OnTriggerEnter", other);
	}
}
