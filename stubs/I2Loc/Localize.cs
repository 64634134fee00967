// Stand-in for I2 Localization's components and attributes (I2.Loc), not the library itself.
using System;
using TMPro;
using UnityEngine;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        private string _term;

        public string Term
        {
            get => _term;
            set
            {
                _term = value;
                OnLocalize();
            }
        }

        /// <summary>
        /// Sets the text on this GameObject from the term in the current language.
        /// </summary>
        public void OnLocalize()
        {
            // Only a TMP_Text on this object receives the text here, while I2 Localization's
            // Localize also drives other text and image components.
            TMP_Text target = GetComponent<TMP_Text>();
            if (target != null && !string.IsNullOrEmpty(_term))
            {
                target.text = LocalizationManager.GetTranslation(_term);
            }
        }

        private void OnEnable()
        {
            OnLocalize();
        }
    }

    public class LanguageSource : MonoBehaviour
    {
    }

    public struct LocalizedString
    {
        private string _term;

        public static implicit operator string(LocalizedString localized)
        {
            return localized.ToString();
        }

        public static implicit operator LocalizedString(string term)
        {
            return new LocalizedString { _term = term };
        }

        public override string ToString()
        {
            return LocalizationManager.GetTranslation(_term);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TermsPopupAttribute : Attribute
    {
        public TermsPopupAttribute(string filter)
        {
        }
    }
}
