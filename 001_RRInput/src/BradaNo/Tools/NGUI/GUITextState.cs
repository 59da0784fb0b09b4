/*
 * Maps a GUI state (normal, pressed, selected or disabled) to a named text style and copies that
 * style onto the UILabel on the same object. GoToState picks the ToggledString for the state. If
 * that entry is enabled, ApplyStyle(string) looks its name up in the overseer's
 * TextStylesContainer. ApplyStyle(TextStyle) then copies each enabled property onto the label,
 * which is fetched once and cached.
 */
using UnityEngine;
using BradaNo.Tools;

namespace BradaNo.Tools.NGUI
{
	[RequireComponent(typeof(UILabel))]
	public class GUITextState : MonoBehaviour, IGUIStateful
	{
		public const string Unique = "Unique";



		#region Labels data

		/// <summary>
		/// This label will update its appearance based on its state
		/// </summary>
		[HideInInspector, SerializeField]
		private UILabel cachedLabel;

		#endregion



		#region Text States

		/// <summary>
		/// Only the normal style starts enabled. Until the other three are enabled, entering those
		/// states leaves the label unchanged.
		/// </summary>
		public ToggledString normalStyle 	= new ToggledString(Unique, true);
		public ToggledString selectedStyle 	= new ToggledString(Unique, false);
		public ToggledString pressedStyle 	= new ToggledString(Unique, false);
		public ToggledString disabledStyle 	= new ToggledString(Unique, false);

		#endregion



		#region Accessors
	
		public UILabel Label
		{
			get
			{
				// Fills the cache on first access. RequireComponent lets GetComponent find a
				// UILabel on this object.
				if (cachedLabel == null)
					cachedLabel = GetComponent<UILabel>();
				return cachedLabel;
			}
		}
	
		#endregion



		#region Text State Functions
		public void GoToState(GUIState state)
		{
			switch (state)
			{
				case GUIState.Normal:
					if (normalStyle.enabled) ApplyStyle(normalStyle.value);
					break;
				case GUIState.Pressed:
					if (pressedStyle.enabled) ApplyStyle(pressedStyle.value);
					break;
				case GUIState.Selected:
					if (selectedStyle.enabled) ApplyStyle(selectedStyle.value);
					break;
				case GUIState.Disabled:
					if (disabledStyle.enabled) ApplyStyle(disabledStyle.value);
					break;
                default:
                    // Any state other than the four handled is logged as an error, and no style is
                    // applied.
                    PDLogger.LogErrorFormat(this, "Unimplemented: {0}: {1}", state.GetType(), state);
                    break;
			}	
		}

		public void ApplyStyle(string styleName)
		{
			RROverseer overseer = RROverseer.GetInstance();
			if (overseer == null)
			{
				PDLogger.LogError(this, "Unable to find overseer");
				return;
			}
			TextStylesContainer styleData = overseer.TextStyleData;
			
			// FindStyle returns null when no style has exactly this name, and the overload below
			// then does nothing.
			TextStyle style = styleData.FindStyle(styleName);
			ApplyStyle(style);
		}

		public void ApplyStyle(TextStyle style)
        {
            // Nothing happens when the style is null or the label sets IgnoreTextStyle. Each
            // property is copied only if its toggle is enabled, so a style can override some
            // properties and keep the rest.
            if (style != null && Label.IgnoreTextStyle == false)
            {
                if (style.font.enabled) Label.bitmapFont = style.font.value;
                if (style.fontSizeLocalized.enabled) Label.fontSize = style.fontSizeLocalized.value;
                if (style.fontColor.enabled) Label.color = style.fontColor.value;
                if (style.overflowMethod.enabled) Label.overflowMethod = style.overflowMethod.value;
                if (style.keepCrispWhenShrunk.enabled) Label.keepCrispWhenShrunk = style.keepCrispWhenShrunk.value;
                if (style.maxLineCount.enabled) Label.maxLineCount = style.maxLineCount.value;
                if (style.spacingX.enabled) Label.spacingX = style.spacingX.value;
                if (style.spacingY.enabled) Label.spacingY = style.spacingY.value;
                if (style.height.enabled) Label.height = style.height.value;
                if (style.width.enabled) Label.width = style.width.value;
                if (style.pivot.enabled) Label.pivot = style.pivot.value;
                
				if (style.useGradient.enabled) Label.applyGradient = style.useGradient.value;
				if (style.gradientTop.enabled) Label.gradientTop = style.gradientTop.value;
				if (style.gradientBottom.enabled) Label.gradientBottom = style.gradientBottom.value;
				
				if (style.effect.enabled) Label.effectStyle = style.effect.value;
				if (style.effectColor.enabled) Label.effectColor = style.effectColor.value;
				if (style.effectDistance.enabled) Label.effectDistance = style.effectDistance.value;

				// Runs once, after all assignments, so the label rebuilds with the new values.
				Label.MarkAsChanged();

			}
		}
		
		#endregion

	}
}
