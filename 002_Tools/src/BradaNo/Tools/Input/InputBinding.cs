/*
 * Serializable record of one mapping from an action to an input, written as XML attributes on a
 * "Binding" element. Inputs are stored as the ToString text of whatever was passed, so a key code
 * or axis enum is kept as its name. For 2D axes, negativeInput and negativeInvert describe the
 * opposite direction.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace BradaNo.Tools.Input
{
	//Keep a custom struct instead of an object so that it can be strongly typed
	[Serializable]
	[XmlType("Binding")]
	public struct InputBinding
	{
		public InputBinding(string action, object input, object negativeInput = null, bool invert = false,
							bool negativeInvert = false, bool doubleTap = false)
		{
			this.action = action;
			// Null stays null and any other value is kept as its ToString text; for example,
			// KeyCode.Space is stored as "Space".
			this.input = input == null ? null : input.ToString();
			this.invert = invert;
			this.doubleTap = doubleTap;
			this.negativeInput = negativeInput == null ? null : negativeInput.ToString();
			this.negativeInvert = negativeInvert;
		}

		public bool IsValid
		{
			get
			{
				// Only the action is checked, so a binding with an action but no input still
				// counts as valid and reaches the control factories.
				return !string.IsNullOrEmpty(action);
			}
		}

		public bool IsSameInput(InputBinding other)
		{
			// && binds tighter than ||, so this is true when input, doubleTap and invert all
			// match, or when both negative inputs are non-empty and equal with the same invert
			// flag; the action is never compared.
			return input == other.input && doubleTap == other.doubleTap && invert == other.invert ||
				   (!string.IsNullOrEmpty(negativeInput) && !string.IsNullOrEmpty(other.negativeInput) &&
					negativeInput == other.negativeInput && negativeInvert == other.negativeInvert);
		}

		public override string ToString()
		{
			// Example: action "Jump", input "Space", invert and doubleTap set, negativeInput "S"
			// gives "Action: Jump, Input: Space (Invert, DoubleTap), S".
			string result = string.Format("Action: {0}, Input:", action);
			if (!string.IsNullOrEmpty(input))
			{
				result += (" " + input);
				if (invert || doubleTap)
				{
					result += " (";
					if (invert)
					{
						result += "Invert";
						if (doubleTap)
						{
							result += ", ";
						}
					}
					if (doubleTap)
					{
						result += "DoubleTap";
					}
					result += ")";
				}
			}
			if (!string.IsNullOrEmpty(negativeInput))
			{
				result += ", " + negativeInput;
				if (negativeInvert)
				{
					result += " (Invert)";
				}
			}
			return result;
		}

		[XmlAttribute]
		public string action;

		[XmlAttribute]
		public string input;

		/// <summary>
		/// DefaultValue makes XmlSerializer omit the attribute when the field holds this value, so
		/// false flags and null negative inputs do not appear in the XML.
		/// </summary>
		[XmlAttribute, DefaultValue(false)]
		public bool invert;

		[XmlAttribute, DefaultValue(false)]
		public bool doubleTap;

		[XmlAttribute, DefaultValue(null)]
		public string negativeInput;

		[XmlAttribute, DefaultValue(false)]
		public bool negativeInvert;
	}
}
