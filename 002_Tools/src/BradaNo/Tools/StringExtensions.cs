using System.Text;
using UnityEngine;

namespace BradaNo.Tools
{
	/// <summary>
	/// <see cref="string"/> extensions
	/// </summary>
	public static class StringExtensions
	{
		private static StringBuilder strBuilder = new StringBuilder(50);

		/// <summary>
		/// Converts a String from code friendly naming to display friendly naming.<br/>
		/// For example: "publicCodeType" -> "Public Code Type"
		/// </summary>
		public static string MakeDisplayFriendly(this string @string)
		{
			if (@string.Length == 0)
				return string.Empty;

			strBuilder.Length = 0;
			strBuilder.Append(char.ToUpper(@string[0]));

			bool lastCharWasDigit = false;
			for (int i = 1; i < @string.Length; i++)
			{
				char currentChar = @string[i];
				bool previousCharWasDigit = lastCharWasDigit;
				lastCharWasDigit = false;

				if (char.IsUpper(currentChar))
				{
					strBuilder.Append(' ');
					strBuilder.Append(currentChar);
				}
				else if (char.IsPunctuation(currentChar))
				{
					strBuilder.Append(currentChar);
					strBuilder.Append(' ');
				}
				else if (char.IsDigit(currentChar) || char.IsNumber(currentChar))
				{
					if (!previousCharWasDigit)
						strBuilder.Append(' ');

					strBuilder.Append(currentChar);
					lastCharWasDigit = true;
				}
				else
				{
					strBuilder.Append(currentChar);
				}
			}

			return strBuilder.ToString();
		}

		/// <summary>
		/// Gets the last character in a <see cref="string"/> (does not modify the <paramref name="string"/>)
		/// </summary>
		public static char LastChar(this string @string) => @string[@string.Length - 1];
	}
}
