// Stand-in for the engine's uGUI (UnityEngine.UI, UnityEngine.EventSystems): graphics, images, texts, buttons and
// the canvas scaler keep the values set on them; nothing is drawn, CrossFadeAlpha sets the alpha at once.
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
	using UnityEngine.EventSystems;

	public abstract class Graphic : UIBehaviour
	{
		public Color color { get; set; } = Color.white;
		/// <summary>The object's transform if it is a RectTransform (objects built here have plain transforms).</summary>
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
		public CanvasRenderer canvasRenderer
		{
			get
			{
				CanvasRenderer r = GetComponent<CanvasRenderer>();
				return r != null ? r : gameObject.AddComponent<CanvasRenderer>();
			}
		}
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { canvasRenderer.SetAlpha(alpha); }
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
		public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
		float fill = 1f;
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture { get; set; }
	}

	public class Text : MaskableGraphic
	{
		static readonly Font builtinFont = new Font { name = "Arial" };
		public string text { get; set; } = "";
		/// <summary>A new text uses the engine's built-in font.</summary>
		public Font font { get; set; } = builtinFont;
		public int fontSize { get; set; } = 14;
	}

	public class Selectable : UIBehaviour { }
	public class Button : Selectable { }

	public class InputField : Selectable
	{
		public string text { get; set; } = "";
	}

	public class CanvasScaler : UIBehaviour
	{
		public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
	}
}
