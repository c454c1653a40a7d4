using System;
using System.Collections.Generic;

namespace Norvator.Common.Utils
{
    public static class StringExtensions
    {
        /// <summary>
        /// Every piece but the last keeps its separator, so joining the pieces gives back the
        /// input: "a,b," with "," yields "a,", "b,", "". Runs lazily, so a null string throws on
        /// first enumeration, not at the call.
        /// </summary>
        public static IEnumerable<string> SplitAndKeep(this string s, string seperator)
        {
            string[] parts = s.Split(new string[] { seperator }, StringSplitOptions.None);

            for (int i = 0; i < parts.Length; i++)
            {
                yield return (i == parts.Length - 1) ? parts[i] : parts[i] + seperator;
            }
        }

        public static string StripAnsi(this string s)
        {
            string result = s;
            while(true)
            {
                int start;
                int end;
                if (!HasAnsiEscapes(result, out start, out end))
                {
                    break;
                }
                result = result.Remove(start, end - start + 1);
            }

            return result;
        }

        /// <summary>
        /// Finds the first recognised sequence; start and end are inclusive indexes. remaining
        /// counts the characters from position to the end of text, and it guards every lookahead.
        /// </summary>
        private static bool HasAnsiEscapes(string text, out int start, out int end)
        {
            bool result = false;
            start = -1;
            end = -1;

            // ESC([<n>][<character>])
            int size = text.Length;
            for (int i = 0; i < size; i++)
            {
                if (text[i] != '\u001b') continue; // look for the escape character
                start = i;
                int remaining = size - start - 1;
                int position = start + 1;

                // First an optional ESC[ or ESC[n
                if (remaining >= 1 && text[position] == '[')
                {
                    remaining--;
                    position++;

                    // optional ESC[=n
                    if (remaining > 0 && IsNonTerminatingEscapeCharacter(text[position]))
                    {
                        remaining--;
                        position++;
                    }

                    // optional <numbers>
                    while (remaining > 0 && (text[position] == ';' || (text[position] >= '0' && text[position] <= '9')))
                    {
                        remaining--;
                        position++;
                    }
                }

                // now match against any of:

                // {ESC}[ <char1> <char2>
                if (remaining >= 2 && IsNonTerminatingEscapeCharacter(text[position]) && IsTerminatingEscapeCharacter(text[position + 1]))
                {
                    result = true;
                    end = position + 1; // end is the index of the last character in the ANSI escape code
                    break;
                }

                // ESC(<character>)
                if (remaining >= 1 && IsTerminatingEscapeCharacter(text[position]))
                {
                    result = true;
                    end = position;
                    break;
                }
            }

            return result;
        }

        // See 
        // https://vt100.net/docs/vt100-ug/chapter3.html#S3.3.3
        // and
        // https://vt100.net/docs/vt510-rm/chapter4.html (for VT200)
        // ESC(char) is usually a terminating sequence
        // ESC (char <char2>) For certain Control Sequences, another escape sequence is used to specify how a displayed character set is to be designated. Two characters are used in these escape sequences: an intermediate character and a final character. The intermediate characters are # ( ) * + - . / % ? $ & O W where:
        // ESC [ <number(s)>(optional) (non-terminating char) or (# or %) or sp or ! or ? or , or > or " or $ or * <char>
        private static bool IsTerminatingEscapeCharacter(char c)
        {
            return (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || // alphabetic
                   c == '~' || c == '@' || c == '}' || c == '|';       // ls3r, ls2r, ss2, ss3
        }

        // These characters can be in position 2 of the escape sequence, in which a third character MUST be included 
        // to match a complete escape character. These chars are not fully qualified by themselves
        // For full list, see https://vt100.net/docs/vt510-rm/chapter4.html under General layout of control sequences
        private static bool IsNonTerminatingEscapeCharacter(char c)
        {
            switch (c)
            {
                case '#':
                case '(':
                case ')':
                case '*':
                case '+':
                case '-':
                case '.':
                case '/':
                case '?':
                case '$':
                case '&':
                case 'O':
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Char.IsDigit accepts any Unicode decimal digit, not only '0' to '9'. Null or empty gives
        /// false.
        /// </summary>
        public static bool IsDigits(this string s)
        {
            if (s == null || s.Length == 0)
            {
                return false;
            }

            for (int i = 0; i < s.Length; ++i)
            {
                if (!Char.IsDigit(s[i]))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
