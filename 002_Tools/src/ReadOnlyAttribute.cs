using System;
using UnityEngine;

/**
 * For use with the customized property drawer for making the field read only in the inspector.
 */
[AttributeUsage(AttributeTargets.Field)]
public class ReadOnlyAttribute : PropertyAttribute {

	public ReadOnlyAttribute() : base()
	{
		
	}

}
