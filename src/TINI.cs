using System;
using System.Collections.Generic;
using System.IO;

namespace SPdriver
{
    /// <summary>
    /// Reads and writes a plain text INI file ([section] and key=value lines) in managed code.
    /// Values set are written back to the file when the object is disposed.
    /// </summary>
    public class TINI : IDisposable
    {
        private readonly string path;
        private readonly List<string> lines = new List<string>();
        private bool changed;

        public TINI(string path)
        {
            this.path = path;
            if (File.Exists(path))
            {
                lines.AddRange(File.ReadAllLines(path));
            }
        }

        /// <summary>
        /// Returns the value of the key, or an empty string when the section or key is missing,
        /// so that a caller's Convert.ToInt32 fails on it.
        /// </summary>
        public string getKeyValue(string section, string key)
        {
            int index = FindKey(section, key);
            if (index < 0)
            {
                return string.Empty;
            }
            string line = lines[index];
            return line.Substring(line.IndexOf('=') + 1).Trim();
        }

        public void setKeyValue(string section, string key, string value)
        {
            string entry = key + "=" + value;
            int index = FindKey(section, key);
            if (index >= 0)
            {
                lines[index] = entry;
            }
            else
            {
                int sectionIndex = FindSection(section);
                if (sectionIndex < 0)
                {
                    lines.Add("[" + section + "]");
                    lines.Add(entry);
                }
                else
                {
                    // Insert after the last line of the section.
                    int end = sectionIndex + 1;
                    while (end < lines.Count && !IsSection(lines[end]))
                    {
                        end++;
                    }
                    lines.Insert(end, entry);
                }
            }
            changed = true;
        }

        public void Dispose()
        {
            if (changed)
            {
                File.WriteAllLines(path, lines.ToArray());
                changed = false;
            }
        }

        #region Lookup
        private static bool IsSection(string line)
        {
            string text = line.Trim();
            return text.StartsWith("[") && text.EndsWith("]");
        }

        private int FindSection(string section)
        {
            for (int i = 0; i < lines.Count; i++)
            {
                if (IsSection(lines[i]) && string.Equals(lines[i].Trim().Trim('[', ']').Trim(), section, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }

        private int FindKey(string section, string key)
        {
            int sectionIndex = FindSection(section);
            if (sectionIndex < 0)
            {
                return -1;
            }
            for (int i = sectionIndex + 1; i < lines.Count && !IsSection(lines[i]); i++)
            {
                int equal = lines[i].IndexOf('=');
                if (equal > 0 && string.Equals(lines[i].Substring(0, equal).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }
        #endregion
    }
}
