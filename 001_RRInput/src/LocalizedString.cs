/*
 * Serializable value type holding either a localization term key or, when isUnlocalized is set,
 * literal text shown as it is. Value resolves the key through ScriptLocalization.Get on every
 * read, so the result follows the current language. Equality and hashing compare only the stored
 * key and the flag, never the translated text.
 */
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.Serialization;
using System.Linq.Expressions;
using BradaNo.Tools;

[Serializable]
public struct LocalizedString : IEquatable<LocalizedString>
{
    /// <summary>
    /// Null for unlocalized text, because the stored value is not a term key in that case.
    /// </summary>
    public TermData TermData { get { return isUnlocalized ? null : LocalizationManager.GetTermData(value); } }

    [SerializeField]
    [FormerlySerializedAs("localizationTerm")]
    string value;

    [SerializeField]
    bool isUnlocalized;

    /// <summary>
    /// Returns the localized string this term refers to or an empty string if the term isn't defined.
    /// </summary>
    public string Value
    {
        get
        {
            if (string.IsNullOrEmpty(value)) { return string.Empty; }

            if (isUnlocalized)
            {
                // In the editor, literal text gets "***" appended, which marks it as untranslated;
                // builds return it unchanged.
                if (Application.isEditor) { return value + "***"; }
                return value;
            }

            var text = ScriptLocalization.Get(value);
            // A missing term logs a warning and returns the visible "<Term Not Found>" placeholder
            // instead of an empty string.
            if (string.IsNullOrEmpty(text))
            {
                PDLogger.LogWarningFormat("Term '{0}' not found in language '{1}'.", value, LocalizationManager.CurrentLanguage);
                return "<Term Not Found>";
            }

            return text;
        }
    }

    public override string ToString()
    {
        if (string.IsNullOrEmpty(value)) { return "<Empty>"; }

        if (isUnlocalized) { return "Unlocalized: " + value; }
        return string.Format("Term: '{0}'; Translation: '{1}'", value, Value);
    }

    public bool Equals(LocalizedString other)
    {
        return this == other;
    }

    public static bool operator== (LocalizedString x, LocalizedString y)
    {
        return x.value == y.value && x.isUnlocalized == y.isUnlocalized;
    }

    public static bool operator!= (LocalizedString x, LocalizedString y)
    {
        return !(x == y);
    }

    public override bool Equals(object other)
    {
        return other is LocalizedString && this == (LocalizedString)other;
    }

    public override int GetHashCode()
    {
        // Consistent with ==: equal key and flag give equal hashes, and a null key contributes 0.
        return (value == null ? 0 : value.GetHashCode()) + isUnlocalized.GetHashCode();
    }

    /// <summary>
    /// The name of the serialized 'value' field.
    /// </summary>
    public static string ValueName
    {
        get { return PDUtility.GetMemberName<string>(() => new LocalizedString().value); }
    }
}
