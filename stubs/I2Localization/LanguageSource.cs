/*
 * Stand-in for I2 Localization's LanguageSource, LanguageData and eSpreadsheetUpdateMode (I2.Loc):
 * a table of terms with one text per language. Import_CSV reads rows of separated cells: the first
 * row is "Key" followed by the language names, each further row a term followed by its texts. Cells
 * are plain (no quoting); blank lines are skipped.
 */
using System.Collections.Generic;

namespace I2.Loc
{
    public enum eSpreadsheetUpdateMode
    {
        Replace
    }

    public class LanguageData
    {
        public string Name;
    }

    public class LanguageSource
    {
        public List<LanguageData> mLanguages = new List<LanguageData>();

        // Term -> its text in each language, by index into mLanguages.
        private readonly Dictionary<string, string[]> terms = new Dictionary<string, string[]>();

        /// <summary>
        /// Replaces the source's languages and terms with the table in csv. A non-empty category is
        /// put before each term as "category/term".
        /// </summary>
        public void Import_CSV(string Category, string CSVstring, eSpreadsheetUpdateMode UpdateMode, char Separator)
        {
            mLanguages.Clear();
            terms.Clear();

            bool header = true;
            foreach (string rawLine in CSVstring.Split('\n'))
            {
                string line = rawLine.TrimEnd('\r');
                if (line.Trim().Length == 0)
                {
                    continue;
                }
                string[] cells = line.Split(Separator);
                if (header)
                {
                    header = false;
                    for (int i = 1; i < cells.Length; i++)
                    {
                        mLanguages.Add(new LanguageData { Name = cells[i].Trim() });
                    }
                    continue;
                }

                string term = cells[0].Trim();
                if (term.Length == 0)
                {
                    continue;
                }
                if (!string.IsNullOrEmpty(Category))
                {
                    term = Category + "/" + term;
                }
                var texts = new string[mLanguages.Count];
                for (int i = 0; i < texts.Length && i + 1 < cells.Length; i++)
                {
                    texts[i] = cells[i + 1];
                }
                terms[term] = texts;
            }
        }

        internal int GetLanguageIndex(string language)
        {
            return mLanguages.FindIndex(l => l.Name == language);
        }

        /// <summary>The term's text in the language at languageIndex, or null where there is none.</summary>
        internal string GetText(string term, int languageIndex)
        {
            string[] texts;
            if (languageIndex < 0 || !terms.TryGetValue(term, out texts) || string.IsNullOrEmpty(texts[languageIndex]))
            {
                return null;
            }
            return texts[languageIndex];
        }
    }
}
