using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

namespace GarraRa.IO
{
    /// <summary>
    /// Liste von den zuletzt verwendeten Dateien
    /// </summary>
    public class RecentFileList : IEnumerable<string>
    {
        private List<string> m_items = new List<string>();
        private int m_maxCount;

        public event EventHandler Changed;

        public RecentFileList() : this(6)
        {
        }

        public RecentFileList(int maxCount) : this(maxCount, null)
        {
        }

        /// <summary>
        /// Konstruktor, der die Liste mit initialen Werten füllen kann (sortiert mit dem neusten zuerst!)
        /// </summary>
        /// <param name="maxCount"></param>
        /// <param name="initFilePaths"></param>
        public RecentFileList(int maxCount, string[] initFilePaths)
        {
            m_maxCount = maxCount;
            if (m_maxCount <= 0)
                m_maxCount = 0;
            if (initFilePaths != null) {
                m_items.AddRange(initFilePaths);
            }
        }

        private void OnChanged()
        {
            if (Changed != null) {
                Changed(this, EventArgs.Empty);
            }
        }

        public void Add(string filePath)
        {
            if (String.IsNullOrEmpty(filePath))
                return;

            // Einträge, die bereits in der Liste sind, müssen entfernt werden
            for (int i = 0; i < m_items.Count; ) {
                if (String.Compare(m_items[i], filePath, true) == 0) {
                    m_items.RemoveAt(i);
                }
                else {
                    i++; // das Problem hier: Einträge können mehrfach in der Liste sein
                }
            }

            // Wir haben die Liste nun von gleichen Einträge bereinigt, neuen Eintrag vorne an.
            m_items.Insert(0, filePath);
            // und überflüssige Einträge hinten löschen
            while (m_items.Count > m_maxCount) {
                m_items.RemoveAt(m_items.Count - 1);
            }
            OnChanged();
        }

        public void Clear()
        {
            m_items.Clear();
            OnChanged();
        }

        public string[] ToArray()
        { 
            return m_items.ToArray();
        }

        #region IEnumerable<string> Implementation

        public IEnumerator<string> GetEnumerator()
        {
            foreach (string item in m_items) {
                yield return item;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion
    }
}
