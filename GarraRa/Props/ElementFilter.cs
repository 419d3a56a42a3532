/*
 * Decides whether an element passes a filter with three optional parts: allowed element type IDs,
 * allowed parent elements, and free text parsed into bare search words and key=value pairs. A part
 * left null or empty is skipped, and CheckElement requires every present part to match. Equals
 * compares the parsed forms, so two texts that parse the same are equal.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace GarraRa.Props
{
	public class ElementFilter
	{
		private string m_originalFilterText;
		private Dictionary<string, string> m_filterProperties = new Dictionary<string, string>();
		private string[] m_filterAll;
		private int[] m_elementTypes;
		private Dictionary<IElement, object> m_parents;

		public ElementFilter(string filterText, int[] elementTypes, IEnumerable<IElement> parents)
		{
			m_originalFilterText = filterText;

			if (elementTypes != null) {
				// The copy is sorted so CheckElement can use Array.BinarySearch, and so Equals
				// ignores the order in which types were given.
				m_elementTypes = (int[])elementTypes.Clone();
				Array.Sort(m_elementTypes);
			}

			if (parents != null) {
				m_parents = new Dictionary<IElement, object>();
				foreach (IElement element in parents) {
					if (element != null) {
						m_parents.Add(element, null);
					}
				}
			}

			UpdateFilterKeys();
		}

		private void UpdateFilterKeys()
		{
			m_filterAll = null;
			m_filterProperties.Clear();

			string filter = m_originalFilterText == null ? null : m_originalFilterText.Trim();

			if (string.IsNullOrEmpty(filter)) {
				return;
			}

			List<string> fl = new List<string>();

			// Quoted phrases become one token, with their spaces replaced by the marker \$s, which
			// the split below turns back into spaces. For example, name="big box" yields key name
			// and value "big box".
			filter = Regex.Replace(filter, "\"(?<inner>.*?)\"", new MatchEvaluator(RemoveQuotes));

			// Each token is either key=value, with spaces allowed around =, or a bare word. For
			// example, "red size = 4" yields the bare word red and the pair size → 4.
			MatchCollection matches = Regex.Matches(filter, @"((?<key>[^\s=]+)\s*=\s*)?(?<value>[^\s]+)");
			if (matches.Count > 0) {
				string k, v;
				foreach (Match m in matches) {
					k = m.Groups["key"].Value.Replace(@"\$s", "");
					v = m.Groups["value"].Value.Replace(@"\$s", " ");
					// Keys are lowercased to match NameLowerInvariant, and a repeated key keeps
					// its last value.
					if (string.IsNullOrEmpty(k)) {
						v = v.Trim();
						if (v.Length > 0) {
							fl.Add(v);
						}
					}
					else {
						k = k.ToLowerInvariant();
						m_filterProperties[k] = v;
					}
				}
			}

			if (fl.Count > 0) {
				m_filterAll = fl.ToArray();
			}
		}

		private string RemoveQuotes(Match match)
		{
			return match.Groups["inner"].Value.Replace(" ", @"\$s");
		}

		public bool CheckElement(IElement element)
		{
			if (element == null) {
				return false;
			}

			ElementInfo pl = element.Properties;

			if (m_elementTypes != null) {
				if (Array.BinarySearch(m_elementTypes, pl.ElementTypeID) < 0) {
					return false;
				}
			}

			if (m_parents != null) {
				// The element's direct parent must be in the set, so an element with no parent
				// fails.
				IElement parent = pl.Parent;
				if (parent == null) {
					return false;
				}
				if (!m_parents.ContainsKey(parent)) {
					return false;
				}
			}

			// The element passes if any non-empty property value contains any bare word, or if a
			// property named by a key contains that key's value. Matching is case-insensitive
			// under the current culture, and one hit on any property is enough.
			if (m_filterAll != null || m_filterProperties.Count != 0) {
				bool result = false;
				string v, fv;

				foreach (PropertyItem item in pl) {
					v = item.ValueAsString;
					if (!string.IsNullOrEmpty(v)) {
						if (m_filterAll != null) {
							foreach (string test in m_filterAll) {
								if (v.IndexOf(test, StringComparison.CurrentCultureIgnoreCase) >= 0) {
									result = true;
									break;
								}
							}
						}

						if (m_filterProperties.Count > 0) {
							if (m_filterProperties.TryGetValue(item.PropertyType.NameLowerInvariant, out fv)) {
								if (v.IndexOf(fv, StringComparison.CurrentCultureIgnoreCase) >= 0) {
									result = true;
									break;
								}
							}
						}
					}
				}
				if (!result) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Bare words are compared in parsed order, while pairs and parents are compared as sets.
		/// </summary>
		public override bool Equals(object obj)
		{
			ElementFilter objF = obj as ElementFilter;
			if (objF == null) {
				return false;
			}

			if ((m_filterAll == null) != (objF.m_filterAll == null)) {
				return false;
			}

			if (m_filterAll != null) {
				if (m_filterAll.Length != objF.m_filterAll.Length) {
					return false;
				}

				for (int i = 0; i < m_filterAll.Length; i++) {
					if (m_filterAll[i] != objF.m_filterAll[i]) {
						return false;
					}
				}
			}

			if (m_filterProperties.Count != objF.m_filterProperties.Count) {
				return false;
			}

			string v, ov;
			foreach (string key in m_filterProperties.Keys) {
				v = m_filterProperties[key];
				if (!objF.m_filterProperties.TryGetValue(key, out ov)) {
					return false;
				}
				if (ov != v) {
					return false;
				}
			}

			if ((m_elementTypes == null) != (objF.m_elementTypes == null)) {
				return false;
			}

			if (m_elementTypes != null) {
				if (m_elementTypes.Length != objF.m_elementTypes.Length) {
					return false;
				}

				for (int i = 0; i < m_elementTypes.Length; i++) {
					if (m_elementTypes[i] != objF.m_elementTypes[i]) {
						return false;
					}
				}
			}

			if ((m_parents == null) != (objF.m_parents == null)) {
				return false;
			}

			if (m_parents != null) {
				if (m_parents.Count != objF.m_parents.Count) {
					return false;
				}


				foreach (IElement key in m_parents.Keys) {
					if (!objF.m_parents.ContainsKey(key)) {
						return false;
					}
				}
			}

			return true;
		}

		public override int GetHashCode()
		{
			// Uses only counts, which equal filters always share.
			return m_filterProperties.Count ^ (m_filterAll == null ? 0 : m_filterAll.Length);
		}
	}
}
