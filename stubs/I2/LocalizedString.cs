// Stand-in for I2 Localization (I2.Loc.LocalizedString): a serialized term whose ToString() and
// string conversion give its translation in the current language (null for an unknown term).
using System;

namespace I2.Loc
{
    [Serializable]
    public struct LocalizedString
    {
        public string mTerm;

        public LocalizedString(string term)
        {
            mTerm = term;
        }

        public static implicit operator string(LocalizedString s)
        {
            return s.ToString();
        }

        public static implicit operator LocalizedString(string term)
        {
            return new LocalizedString(term);
        }

        public override string ToString()
        {
            string translation = LocalizationManager.GetTranslation(mTerm);
            LocalizationManager.ApplyLocalizationParams(ref translation);
            return translation;
        }
    }
}
