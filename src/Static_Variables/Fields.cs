/*
 * Static shared helpers: a StringBuilder, a set of untranslated log entries, and a map of resource
 * area translations.
 */
using System.Collections.Generic;
using System.Text;

namespace Static_Variables
{
    public class Fields
    {
        public static readonly StringBuilder sb = new StringBuilder();

        public static Fields instance = new Fields();

        public readonly LogSet untranslatedLogs = new LogSet();

        public readonly Dictionary<string, string> resourceAreaTranslations = new Dictionary<string, string>();

        public class LogSet : HashSet<string>
        {
            public bool TryAdd(string entry)
            {
                // Returns false when the entry is already present, so each entry can be handled
                // once.
                return Add(entry);
            }
        }
    }
}
