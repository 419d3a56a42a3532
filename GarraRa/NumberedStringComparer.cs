/*
 * Compares two values as strings in natural order, so runs of digits are ordered by their numeric
 * value instead of character by character. Non-string arguments, including null, count as empty
 * strings. Compare walks both strings together. FindFirstNonEqualOrDigitChar skips the shared
 * non-digit prefix. If both positions then start a digit run, GetStartDigits extracts the runs and
 * they are compared as numbers; otherwise the rest of each string is compared ordinally.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace GarraRa
{
    public class NumberedStringComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            string arg1 = x as string ?? string.Empty;
            string arg2 = y as string ?? string.Empty;

            int startIndex1 = 0;
            int startIndex2 = 0;

            while (true)
            {
                // For "Ch10a" and "Ch9b" this stops after "Ch" with both indices on digits, so 10
                // against 9 decides and the result is positive, although '1' sorts before '9'.
                FindFirstNonEqualOrDigitChar(arg1, arg2, ref startIndex1, ref startIndex2);

                bool hasDigit1 = (startIndex1 < arg1.Length && char.IsDigit(arg1[startIndex1]));
                bool hasDigit2 = (startIndex2 < arg2.Length && char.IsDigit(arg2[startIndex2]));
                // This branch also covers reaching the end of either string; an empty remainder
                // then sorts before any non-empty one.
                if (hasDigit1 == false || hasDigit2 == false)
                {
                    // どちらかが数値で始まっていない場合は単純な文字列比較
                    return string.CompareOrdinal(arg1.Substring(startIndex1), arg2.Substring(startIndex2));
                }

                string startDigits1 = GetStartDigits(arg1, startIndex1);
                string startDigits2 = GetStartDigits(arg2, startIndex2);
                decimal digit1 = decimal.Parse(startDigits1);
                decimal digit2 = decimal.Parse(startDigits2);
                if (digit1 != digit2)
                {
                    return digit1.CompareTo(digit2);
                }
                else
                {
                    // Equal numbers may be written with different widths, as in "a07b" and "a7c":
                    // both give 7, the indices move on by 2 and 1, and the next pass compares "b"
                    // with "c".
                    startIndex1 += startDigits1.Length;
                    startIndex2 += startDigits2.Length;
                }
            }
        }

        /// <summary>
        /// どちらかの文字に違いがあるか、
        /// どちらかの文字が数値であるか、
        /// どちらの文字列の終端に達した状態で一致している場合に停止する
        /// </summary>
        private void FindFirstNonEqualOrDigitChar(string arg1, string arg2, ref int startIndex1, ref int startIndex2)
        {
            while (startIndex1 < arg1.Length && startIndex2 < arg2.Length &&
                    arg1[startIndex1] == arg2[startIndex2] && !char.IsDigit(arg1[startIndex1]))
            {
                startIndex1++;
                startIndex2++;
            }
        }

        /// <summary>
        /// 文字列の指定文字から、数字でなくなるまでに数値である部分の文字列を返す
        /// </summary>
        private string GetStartDigits(string arg, int startIndex)
        {
            int length = arg.Length - startIndex;
            for (int i = startIndex; i < arg.Length; i++)
            {
                if (!char.IsDigit(arg[i]))
                {
                    length = i - startIndex;
                    break;
                }
            }

            return arg.Substring(startIndex, length);
        }
    }
}
