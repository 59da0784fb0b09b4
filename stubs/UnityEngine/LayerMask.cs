// Stand-in for the engine's LayerMask and Resolution (UnityEngine): layer bit masks with the engine's built-in layer names; a screen mode.
namespace UnityEngine
{
	public struct LayerMask
	{
		// The engine's built-in layers; the game's own layer names live in its project settings, which are not here.
		static readonly string[] layerNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

		int mask;

		public int value { get { return mask; } set { mask = value; } }

		public static implicit operator int(LayerMask m) { return m.mask; }

		public static implicit operator LayerMask(int i)
		{
			LayerMask m = new LayerMask();
			m.mask = i;
			return m;
		}

		public static string LayerToName(int layer) { return layer >= 0 && layer < layerNames.Length ? layerNames[layer] : ""; }

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
				return -1;
			return System.Array.IndexOf(layerNames, layerName);
		}

		// Unknown names add nothing.
		public static int GetMask(params string[] layerNames)
		{
			int result = 0;
			foreach (string name in layerNames)
			{
				int layer = NameToLayer(name);
				if (layer >= 0)
					result |= 1 << layer;
			}
			return result;
		}
	}

	public struct Resolution
	{
		public int width;
		public int height;
		public int refreshRate;

		public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
	}
}
