// Stand-in for the engine's UNET attributes (UnityEngine.Networking): they mark commands, client RPCs, synced fields
// and network settings; the build step that read them already ran (the generated code is in the project), so here
// they only carry their arguments.
using System;

namespace UnityEngine.Networking
{
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class CommandAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ClientRpcAttribute : Attribute { public int channel; }

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ClientCallbackAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SyncVarAttribute : Attribute { public string hook; }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class NetworkSettingsAttribute : Attribute { public int channel; public float sendInterval = 0.1f; }
}
