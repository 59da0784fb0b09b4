/*
 * Sets only the alpha of a material's color. Color is a struct, so it is read, changed and
 * assigned back.
 */
using UnityEngine;

namespace BradaNo.Tools {
public static class MaterialExtensions {
	
	public static void SetAlpha(this Material material, float alpha)
	{
		Color color = material.color;

		color.a = alpha;

		material.color = color;
	}

}

}
