using System;
using UnityEngine;

// This attribute is the runtime component of the system :
[AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
public class ActorVoiceSelectorAttribute : PropertyAttribute { }
