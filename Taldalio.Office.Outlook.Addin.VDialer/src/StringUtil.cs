/*
 * Parses a pipe-separated option list such as "a=Alpha|b=Beta" into Option objects, each holding
 * an id and an optional description split at the first '='. GetOptions splits the string, drops
 * empty segments and builds one Option per remaining segment. Option compares and hashes by id
 * alone and displays its description.
 */
using System;

namespace Taldalio.Office.Outlook.Addin.VDialer
{
    class StringUtil
    {
        /// <summary>
        /// Shared empty result for null or empty input, so callers receive an array rather than
        /// null.
        /// </summary>
        private static readonly Option[] optEmpty = new Option[0];

        private static readonly char[] splitStr = new[] { '|' };

        public static Option[] GetOptions(string options)
        {
            if (string.IsNullOrEmpty(options))
            {
                return optEmpty;
            }
            // RemoveEmptyEntries drops segments such as the middle of "a||b" or a trailing '|', so
            // the result length equals the number of non-empty segments.
            var optStrs = options.Split(splitStr, StringSplitOptions.RemoveEmptyEntries);
            var optRes = new Option[optStrs.Length];

            int i = 0;
            foreach (string optStr in optStrs)
            {
                optRes[i++] = new Option(optStr);
            }

            return optRes;
        }

        internal class Option
        {
            private string _id;
            private string _description;

            internal Option(string option)
            {
                // Only the first '=' splits: "x=a=b" gives id "x" and description "a=b", and with
                // no '=' the description stays null.
                int pos = option.IndexOf('=');
                if (pos > -1)
                {
                    _id = option.Substring(0, pos);
                    _description = option.Substring(pos + 1);
                }
                else
                {
                    _id = option;
                }
            }

            public string Id
            {
                get
                {
                    return _id;
                }
            }
            public string Description
            {
                get
                {
                    return _description;
                }
            }

            public override bool Equals(object obj)
            {
                if (obj == null)
                {
                    return false;
                }
                var opt = obj as Option;
                if (opt == null)
                {
                    return false;
                }
                // Two options with the same id but different descriptions count as equal, matching
                // GetHashCode.
                return _id.Equals(opt._id);
            }

            public override int GetHashCode()
            {
                return _id.GetHashCode();
            }

            /// <summary>
            /// Returns null for an option parsed without '='.
            /// </summary>
            public override string ToString()
            {
                return _description;
            }
        }

    }
}
