/*
 * Describes a label style whose settings each carry an enabled flag, and resolves font, font size
 * and horizontal spacing for the current I2 language. Each localized getter looks for a mapping
 * whose language description equals LocalizationManager.CurrentLanguage, then falls back to the
 * English mapping, then to a style-wide value. Lookups run on every access, so after a language
 * change the next read returns the new language's values without rebuilding the style.
 */
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using BradaNo.Tools.Presentation;
using UnityEngine;
using UnityEngine.Serialization;

namespace BradaNo.Tools.NGUI
{
    [System.Serializable]
    public class TextStyle
    {
        [HiddenField]
        public string name;
        [PDHeader("Font")]
        public List<FontLanguageMapping> fonts = new List<FontLanguageMapping>();
        /// <summary>
        /// Style-wide font kept under its older serialized name so existing assets still load; the
        /// font property returns it only when no language mapping matches.
        /// </summary>
        [FormerlySerializedAs("font")] public ToggledFont oldFont = new ToggledFont();
        public ToggledInt fontSize = new ToggledInt();
        public ToggledColor fontColor = new ToggledColor();

        [PDHeader("Misc")]
        public ToggledLabelOverflow overflowMethod = new ToggledLabelOverflow();
        public ToggledLabelCrispness keepCrispWhenShrunk = new ToggledLabelCrispness();
        public ToggledInt maxLineCount = new ToggledInt();
        [SerializeField] public List<SpacingLanguageMapping> spacingXByLanguage = new List<SpacingLanguageMapping>();
        public ToggledInt spacingY = new ToggledInt();

        [PDHeader("Size and Position")]
        public ToggledInt width = new ToggledInt();
        public ToggledInt height = new ToggledInt();
        public ToggledPivot pivot = new ToggledPivot();

        [PDHeader("Gradient")]
        public ToggledBool useGradient = new ToggledBool();
        public ToggledColor gradientTop = new ToggledColor();
        public ToggledColor gradientBottom = new ToggledColor();

        [PDHeader("Effects")]
        public ToggledLabelEffect effect = new ToggledLabelEffect();
        public ToggledColor effectColor = new ToggledColor();
        public ToggledVector2 effectDistance = new ToggledVector2();
        
        public TextStyle(string name)
        {
            this.name = name;
        }

        // I'd love to have this return the most specific language that's not English, rather than English for all other languages.
        // Unfortunately, I2 doesn't readily expose the entire language code, such as "-JP" vs "-EN".
        public ToggledFont font
        {
            // For example, with only an English mapping, any other current language gets the
            // English font, and with an empty list the getter returns oldFont.
            get
            {
                // The comparison uses the enum's description text, so that text must equal I2's
                // language name exactly; if a language is listed twice, the first entry wins.
                var currentFont = fonts.FirstOrDefault(f => f.Language.GetDescription() == LocalizationManager.CurrentLanguage);
                if (currentFont == null)
                {
                    currentFont = fonts.FirstOrDefault(f => f.Language == Language.English);
                }

                if (currentFont == null)
                {
                    return oldFont;
                }

                return currentFont.font;
            }
        }
        
        public ToggledInt fontSizeLocalized
        {
            get
            {
                var currentFont = fonts.FirstOrDefault(f => f.Language.GetDescription() == LocalizationManager.CurrentLanguage);
                if (currentFont == null)
                {
                    currentFont = fonts.FirstOrDefault(f => f.Language == Language.English);
                }

                if (currentFont == null)
                {
                    return fontSize;
                }

                // A language's size is used only if it is enabled and nonzero, so a mapping
                // enabled with size 0 still falls back to the style-wide fontSize.
                if (currentFont.fontSize.value != 0 && currentFont.fontSize.enabled)
                {
                    return currentFont.fontSize;
                }
                
                return fontSize;
            }
        }

        public ToggledInt spacingX
        {
            get
            {
                // Returns a new ToggledInt built from 0 and true on each call, so changes made to
                // that object are not stored in the style.
                if (spacingXByLanguage == null || spacingXByLanguage.Count == 0)
                {
                    return new ToggledInt(0, true);
                }
                
                var localizedSpacingX = spacingXByLanguage.FirstOrDefault(s => s.Language.GetDescription() == LocalizationManager.CurrentLanguage);
                if (localizedSpacingX == null)
                {
                    // Unlike the font getters, an unmatched language with no English entry yields
                    // zero spacing rather than a style-wide value.
                    localizedSpacingX = spacingXByLanguage.FirstOrDefault(s => s.Language == Language.English);
                }

                if (localizedSpacingX == null)
                {
                    return new ToggledInt(0, true);
                }

                return localizedSpacingX.spacing;
            }
        }
    }

    /// <summary>
    /// One language's font and size. Its size is used only when enabled and nonzero, while its font
    /// is returned as stored.
    /// </summary>
    [System.Serializable]
    public class FontLanguageMapping
    {
        public Language Language;
        public ToggledFont font = new ToggledFont();
        public ToggledInt fontSize = new ToggledInt();
    }

    /// <summary>
    /// One language's horizontal spacing, returned as stored when its language matches.
    /// </summary>
    [System.Serializable]
    public class SpacingLanguageMapping
    {
        public Language Language;
        public ToggledInt spacing = new ToggledInt();
    }
    
    /// <summary>
    /// Typed wrappers give the generic ToggledValue concrete serializable classes with inspector
    /// defaults, all disabled unless set.
    /// </summary>
    [System.Serializable]
    public class ToggledFont : ToggledValue<UIFont>
    {
        public ToggledFont(UIFont font = null, bool enabled = false) : base(font, enabled) { }
    }
    
    [System.Serializable]
    public class ToggledLabelEffect : ToggledValue<UILabel.Effect>
    {
        public ToggledLabelEffect(UILabel.Effect effect = UILabel.Effect.None, bool enabled = false) : base(effect, enabled) { }
    }
    
    [System.Serializable]
    public class ToggledLabelOverflow : ToggledValue<UILabel.Overflow>
    {
        public ToggledLabelOverflow(UILabel.Overflow overflow = UILabel.Overflow.ShrinkContent, bool enabled = false) : base(overflow, enabled) { }
    }
    
    [System.Serializable]
    public class ToggledLabelCrispness : ToggledValue<UILabel.Crispness>
    {
        public ToggledLabelCrispness(UILabel.Crispness crispness = UILabel.Crispness.Never, bool enabled = false) : base(crispness, enabled) { }
    }
    
    [System.Serializable]
    public class ToggledPivot : ToggledValue<UIWidget.Pivot>
    {
        public ToggledPivot(UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft, bool enabled = false) : base(pivot, enabled) { }
    }
}
