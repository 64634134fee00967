// Stand-in for I2 Localization's manager (I2.Loc), not the library itself: one source read from data/translations.tsv.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public static readonly List<LanguageSourceData> Sources = new List<LanguageSourceData>();
        private static string _currentLanguage;

        public static string CurrentLanguage
        {
            get
            {
                InitializeIfNeeded();
                return _currentLanguage;
            }
            set
            {
                InitializeIfNeeded();
                _currentLanguage = value;
                foreach (Localize localize in UnityEngine.Object.FindObjectsOfType<Localize>())
                {
                    localize.OnLocalize();
                }
            }
        }

        public static string CurrentLanguageCode => Sources[0].GetCode(CurrentLanguage);

        public static void InitializeIfNeeded()
        {
            if (Sources.Count == 0)
            {
                Sources.Add(new LanguageSourceData(Path.Combine(AppContext.BaseDirectory, "data", "translations.tsv")));
                _currentLanguage = "English";
            }
        }

        public static string GetLanguageFromCode(string code, bool exactMatch)
        {
            InitializeIfNeeded();
            return Sources[0].GetLanguage(code);
        }

        public static bool HasLanguage(string language, bool allowDiscardingRegion, bool initialize, bool skipDisabled)
        {
            InitializeIfNeeded();
            return Sources[0].GetCode(language) != null;
        }

        /// <summary>
        /// The term's text in the current language (English when that cell is empty). A missing term
        /// logs a warning and comes back as the term itself, so callers that build terms by
        /// concatenation or call Replace on the result keep working.
        /// </summary>
        public static string GetTranslation(string term)
        {
            InitializeIfNeeded();
            string translation = Sources[0].GetTranslation(term, _currentLanguage);
            if (translation == null)
            {
                Debug.LogWarning("Missing translation: " + term);
                return term;
            }
            return translation;
        }
    }
}
