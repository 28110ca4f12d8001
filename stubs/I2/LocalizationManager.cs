// Stand-in for I2 Localization (namespace I2.Loc): LocalizationManager with its terms from the data file the game
// ships at 002_Assets/Resources/I2Languages.txt, read through Resources.Load("I2Languages") as a TextAsset:
//   { "languages": [ "English", "Korean" ], "terms": { "ok": [ "OK", "확인" ], ... } }
// (one translation per language, in the order of "languages"). The language starts as the one chosen before
// (PlayerPrefs "I2 Language"), else the device language if the file has it, else the first one.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        class DataFile
        {
            public List<string> languages = new List<string>();
            public Dictionary<string, List<string>> terms = new Dictionary<string, List<string>>();
        }

        static DataFile _data;
        static string _currentLanguage;

        static DataFile data
        {
            get
            {
                if (_data == null)
                {
                    TextAsset text = Resources.Load<TextAsset>("I2Languages");
                    if (text == null) Debug.LogError("I2Languages not found");
                    _data = text != null ? JsonConvert.DeserializeObject<DataFile>(text.text) : new DataFile();
                }
                return _data;
            }
        }

        public static string CurrentLanguage
        {
            get
            {
                if (_currentLanguage == null)
                {
                    string saved = PlayerPrefs.GetString("I2 Language");
                    string device = Application.systemLanguage.ToString();
                    _currentLanguage = HasLanguage(saved) ? saved : HasLanguage(device) ? device : data.languages.Count > 0 ? data.languages[0] : string.Empty;
                }
                return _currentLanguage;
            }
            set
            {
                if (!HasLanguage(value)) return;
                _currentLanguage = value;
                PlayerPrefs.SetString("I2 Language", value);
            }
        }

        public static List<string> GetAllLanguages()
        {
            return new List<string>(data.languages);
        }

        public static bool HasLanguage(string language)
        {
            return !string.IsNullOrEmpty(language) && data.languages.Contains(language);
        }

        public static string GetTermTranslation(string Term)
        {
            List<string> translations;
            if (Term == null || !data.terms.TryGetValue(Term, out translations)) return null;
            int index = data.languages.IndexOf(CurrentLanguage);
            return index >= 0 && index < translations.Count ? translations[index] : null;
        }
    }
}
