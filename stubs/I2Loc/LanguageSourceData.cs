// Stand-in for I2 Localization's language source (I2.Loc), not the library itself: no Google sheet is reachable.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace I2.Loc
{
    public class LanguageSourceData
    {
        private readonly string[] _languages;
        private readonly string[] _codes;
        private readonly Dictionary<string, string[]> _terms = new Dictionary<string, string[]>();

        public event Action<LanguageSourceData, bool, string> Event_OnSourceUpdateFromGoogle;

        /// <summary>
        /// Reads the table: a header row of language names, a row of codes, then one term a row.
        /// </summary>
        internal LanguageSourceData(string path)
        {
            string[] rows = File.ReadAllLines(path);
            _languages = rows[0].Split('\t')[1..];
            _codes = rows[1].Split('\t')[1..];
            for (int i = 2; i < rows.Length; i++)
            {
                string[] cells = rows[i].Replace("\\n", "\n").Split('\t');
                if (cells[0].Length > 0)
                {
                    _terms[cells[0]] = cells[1..];
                }
            }
        }

        /// <summary>
        /// There is no network: the update fails, reported on the next frame as a download would be.
        /// </summary>
        public void Import_Google(bool forceUpdate, bool justCheck)
        {
            EngineLoop.OnFrame += AnswerImport;
        }

        internal string GetCode(string language)
        {
            int index = Array.IndexOf(_languages, language);
            return index < 0 ? null : _codes[index];
        }

        internal string GetLanguage(string code)
        {
            int index = Array.IndexOf(_codes, code);
            return index < 0 ? null : _languages[index];
        }

        internal string GetTranslation(string term, string language)
        {
            int index = Array.IndexOf(_languages, language);
            if (index < 0 || !_terms.TryGetValue(term, out string[] texts))
            {
                return null;
            }
            string text = index < texts.Length ? texts[index] : string.Empty;
            return text.Length > 0 ? text : texts[0];
        }

        private void AnswerImport(float deltaTime, float unscaledDeltaTime)
        {
            EngineLoop.OnFrame -= AnswerImport;
            Event_OnSourceUpdateFromGoogle?.Invoke(this, false, "no network connection");
        }
    }
}
