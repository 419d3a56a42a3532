/*
 * Helpers for element collections. They drop elements whose parent is also in the set, turn an
 * argument list into a sequence of elements, and generate a title no element uses yet.
 * FindUnusedTitle turns a title into a numbered format, then counts upward until neither an
 * element title nor a reserved name matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GarraRa.Props
{
    public static class PropTools
    {
        /// <summary>
        /// 子要素を含んでいる要素を削除する。
        /// </summary>
        public static IElement[] RemoveChildren(IEnumerable<IElement> source)
        {
            List<IElement> dest = new List<IElement>();

            // Both loops enumerate source, so it must allow repeated enumeration; the cost grows
            // with the square of its size, and the result keeps source order.
            foreach (IElement elem in source)
            {
                ElementInfo elemInfo = elem.Properties;
                bool truelyAdded = true;
                foreach (IElement parent in source)
                {
                    if (elemInfo.IsChildOf(parent))
                    {
                        truelyAdded = false;
                        break;
                    }
                }

                if (truelyAdded)
                {
                    dest.Add(elem);
                }
            }

            return dest.ToArray();
        }

        /// <summary>
        /// IEnumerable<IElement>であるか IElementであるか を適切に処理した
        /// IEmnerable<IEelement> を返す。
        /// </summary>
        static readonly IEnumerable<IElement> s_emptyIElementArray = new IElement[0];
        public static IEnumerable<IElement> GetFirstElementSource(params Object[] source)
        {
            // The first element argument is wrapped in a one-item array, and the first element
            // sequence is returned as is. An object that is both counts as an element, and nulls
            // and other values are skipped.
            foreach (Object i in source)
            {
                if (i is IElement)
                {
                    return new IElement[] { (IElement)i };
                }
                else if (i is IEnumerable<IElement>)
                {
                    return (IEnumerable<IElement>)i;
                }
            }

            return s_emptyIElementArray;
        }
        
        public static string FindUnusedTitle(IEnumerable<IElement> elements, string titleFormat)
        {
            return FindUnusedTitle(elements, titleFormat, null);
        }

            public static string FindUnusedTitle(IEnumerable<IElement> elements, string titleFormat, IEnumerable<string> doNotUseTheseToo)
        {
            int num = 1;
            // Trailing spaces are dropped here and in every compared title, so "Spot " and "Spot"
            // count as the same name.
            titleFormat = titleFormat.TrimEnd();

            if (titleFormat.Contains("{0}") == false)
            {
                num = 2;

                // Examples: "Spot" becomes "Spot {0}" starting at 2; "Spot7" becomes "Spot{0}"
                // starting at 7, so "Spot7" itself is tried first; "Spot 07" becomes "Spot {0}"
                // starting at 7.
                int digitRangeBegin = GetFinalDigitsRangeIndex(titleFormat);
                if (digitRangeBegin < titleFormat.Length &&
                    int.TryParse(titleFormat.Substring(digitRangeBegin), out num))
                {
                    titleFormat = titleFormat.Substring(0, digitRangeBegin);
                }
                else
                {
                    num = 2;
                    titleFormat += " ";
                }

                titleFormat += "{0}";
            }

            while (true)
            {
                // Candidates are compared with ordinal, case-sensitive equality, and each try
                // enumerates elements again.
                string searchTitle = string.Format(titleFormat, num);
                bool findSameName = false;
                foreach (IElement named in elements)
                {
                    if (named.Properties.Title.TrimEnd() == searchTitle)
                    {
                        findSameName = true;
                        break;
                    }
                }
                if (!findSameName && doNotUseTheseToo != null)
                {
                    foreach (string namedStr in doNotUseTheseToo)
                    {
                        if (namedStr.TrimEnd() == searchTitle)
                        {
                            findSameName = true;
                            break;
                        }
                    }
                }

                if (!findSameName)
                {
                    return searchTitle;
                }

                num++;
            }
        }

        private static int GetFinalDigitsRangeIndex(string source)
        {
            int rangeBegin = 0;
            // Scans from the end for the last non-digit; the result is the string length when
            // there are no trailing digits, and 0 when every character is a digit.
            for (int i = source.Length - 1; i >= 0; i--)
            {
                if (!char.IsDigit(source[i]))
                {
                    rangeBegin = i + 1;
                    break;
                }
            }

            return rangeBegin;
        }
    }
}
