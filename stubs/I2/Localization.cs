// Stand-in for I2 Localization (I2.Loc): LocalizationManager with the current language and the terms, read from a
// plain tab-separated data file shipped beside the game (Localization.tsv) when there is one, the language-changed
// event, the Localize component (sets its NGUI label's text) and TermData.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace I2.Loc
{
	/// <summary>One term and its text in each language of the data file.</summary>
	public class TermData
	{
		internal string Term;
		internal string[] Languages;
	}

	public static class LocalizationManager
	{
		public delegate void OnLocalizeCallback();

		/// <summary>Raised when the current language changes, after the Localize components have been updated.</summary>
		public static event OnLocalizeCallback OnLocalizeEvent;

		/// <summary>The data file: a header line "Term", "English [en]", ...; then one line a term: its key
		/// ("Category/Term") and its text in each language, separated by tabs; "\n" in a text is a line break.</summary>
		public const string DataFileName = "Localization.tsv";

		static bool loaded;
		static readonly List<string> names = new List<string>();
		static readonly List<string> codes = new List<string>();
		static Dictionary<string, TermData> terms;
		static int current = -1;

		/// <summary>The current language's name; the first language of the data file at start, "" without one.</summary>
		public static string CurrentLanguage
		{
			get { Load(); return current < 0 ? "" : names[current]; }
			set
			{
				Load();
				int index = IndexOf(value, true);
				if (index < 0 || index == current) return;
				current = index;
				foreach (Localize localize in UnityEngine.Object.FindObjectsOfType<Localize>()) localize.OnLocalize(true);
				if (OnLocalizeEvent != null) OnLocalizeEvent();
			}
		}

		/// <summary>The current language's code (such as "en" or "zh-CN"); "" without a data file.</summary>
		public static string CurrentLanguageCode { get { Load(); return current < 0 ? "" : codes[current]; } }

		/// <summary>Whether the data file has the language; with allowDiscardingRegion, "English (Canada)" and "English" match.</summary>
		public static bool HasLanguage(string language, bool allowDiscardingRegion = true, bool initialize = true)
		{
			if (initialize) Load();
			return IndexOf(language, allowDiscardingRegion) >= 0;
		}

		/// <summary>Reads the data file again.</summary>
		public static void UpdateSources()
		{
			loaded = false;
			Load();
		}

		/// <summary>The term's data, or null when the data file lacks it (or there is no data file).</summary>
		public static TermData GetTermData(string term)
		{
			Load();
			TermData data;
			return terms != null && term != null && terms.TryGetValue(term, out data) ? data : null;
		}

		/// <summary>The term's text in the current language; "" when the data file lacks the term; the term itself
		/// when no data file is shipped, so the screens show which text belongs there.</summary>
		public static string GetTranslation(string term)
		{
			Load();
			if (terms == null) return term;
			TermData data = GetTermData(term);
			if (data == null || current < 0 || current >= data.Languages.Length) return "";
			return data.Languages[current];
		}

		static int IndexOf(string language, bool allowDiscardingRegion)
		{
			if (string.IsNullOrEmpty(language)) return -1;
			int index = names.IndexOf(language);
			if (index >= 0 || !allowDiscardingRegion) return index;
			string baseName = BaseName(language);
			return names.FindIndex(n => BaseName(n) == baseName);
		}

		static string BaseName(string language)
		{
			int paren = language.IndexOf('(');
			return (paren < 0 ? language : language.Substring(0, paren)).Trim();
		}

		static void Load()
		{
			if (loaded) return;
			loaded = true;
			string previous = current < 0 ? null : names[current];
			names.Clear();
			codes.Clear();
			terms = null;
			current = -1;
			string path = Path.Combine(AppContext.BaseDirectory, DataFileName);
			if (!File.Exists(path)) return;
			string[] lines = File.ReadAllLines(path);
			if (lines.Length == 0) return;
			string[] header = lines[0].Split('\t');
			for (int i = 1; i < header.Length; i++)
			{
				string cell = header[i].Trim();
				int open = cell.LastIndexOf('[');
				names.Add(open < 0 ? cell : cell.Substring(0, open).Trim());
				codes.Add(open < 0 ? "" : cell.Substring(open + 1).TrimEnd(']').Trim());
			}
			terms = new Dictionary<string, TermData>();
			for (int l = 1; l < lines.Length; l++)
			{
				string[] cells = lines[l].Split('\t');
				if (cells[0].Trim().Length == 0) continue;
				var texts = new string[names.Count];
				for (int i = 0; i < texts.Length; i++) texts[i] = i + 1 < cells.Length ? cells[i + 1].Replace("\\n", "\n") : "";
				terms[cells[0].Trim()] = new TermData { Term = cells[0].Trim(), Languages = texts };
			}
			if (names.Count > 0) current = Math.Max(0, previous == null ? 0 : names.IndexOf(previous));
		}
	}

	/// <summary>Puts its term's text, in the current language, on the NGUI label of its object.</summary>
	public class Localize : MonoBehaviour
	{
		/// <summary>The term key, "Category/Term".</summary>
		public string Term = "";

		void OnEnable() { OnLocalize(false); }

		/// <summary>Sets the label's text from the term (force: even when already done for this language).</summary>
		public void OnLocalize(bool force = false)
		{
			if (string.IsNullOrEmpty(Term)) return;
			string language = LocalizationManager.CurrentLanguage;
			if (!force && language == localizedLanguage) return;
			localizedLanguage = language;
			UILabel label = GetComponent<UILabel>();
			if (label != null) label.text = LocalizationManager.GetTranslation(Term);
		}

		string localizedLanguage;
	}
}
