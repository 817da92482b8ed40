// Stand-in for Fungus's Fungus.Localization: the game's texts by key, read from a CSV file whose
// first row is "Key,Description,Standard," then one column per language code. The active language's
// column (the Standard one when that is empty) fills the table at Start and on SetActiveLanguage.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fungus
{
    public class Localization : MonoBehaviour
    {
        private static readonly Dictionary<string, string> localizedStrings = new Dictionary<string, string>();
        private static readonly Dictionary<string, string> englishStrings = new Dictionary<string, string>();

        [SerializeField] protected TextAsset localizationFile;
        [SerializeField] protected string activeLanguage = "";

        public string ActiveLanguage
        {
            get => activeLanguage;
            set => activeLanguage = value;
        }

        protected virtual void Start() => SetActiveLanguage(activeLanguage, true);

        protected virtual void OnDestroy()
        {
            localizedStrings.Clear();
            englishStrings.Clear();
        }

        /// <summary>The cell of the language's column, or the Standard text when that is empty.</summary>
        private static string Cell(string[] cells, int column) => column > 2 && column < cells.Length && cells[column] != "" ? cells[column] : cells[2];

        /// <summary>The text of the key in English (the game's own addition): the "English" column, else
        /// the Standard one; null when there is none.</summary>
        public static string GetEnglishString(string stringId) =>
            englishStrings.TryGetValue(stringId, out string text) ? text : null;

        /// <summary>The text of the key in the active language, or null when there is none.</summary>
        public static string GetLocalizedString(string stringId) =>
            localizedStrings.TryGetValue(stringId, out string text) ? text : null;

        public void SetActiveLanguage(string languageCode, bool forceUpdateSceneText = false)
        {
            activeLanguage = languageCode;
            localizedStrings.Clear();
            englishStrings.Clear();
            if (localizationFile == null) return;
            string[] lines = localizationFile.text.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            string[] header = lines[0].Trim().Split(',');
            int column = Array.IndexOf(header, languageCode), english = Array.IndexOf(header, "English");
            for (int i = 1; i < lines.Length; i++)
            {
                string[] cells = lines[i].Trim().Split(',');
                localizedStrings[cells[0]] = Cell(cells, column);
                englishStrings[cells[0]] = Cell(cells, english);
            }
        }
    }
}
