using System;
using System.Collections.Generic;

namespace BestHTTP.Extensions
{
    /// <summary>
    /// Parses RFC(2617) based WWW-Authenticate headers.
    /// </summary>
    public sealed class WWWAuthenticateHeaderParser : KeyValuePairList
    {
        public WWWAuthenticateHeaderParser(string headerValue)
        {
            Values = ParseQuotedHeader(headerValue);
        }

        /// <summary>
        /// Header parser
        /// </summary>
        private List<HeaderValue> ParseQuotedHeader(string str)
        {
            List<HeaderValue> values = new List<HeaderValue>();
            // A null header leaves the list empty, so callers get no scheme entry rather than an
            // exception.
            if (str != null)
            {
                int pos = 0;

                // Find the scope/type
                string headerKey = Extensions.TrimAndLower(str.Read(ref pos, ch => !char.IsWhiteSpace(ch) && !char.IsControl(ch), true));

                // add first header pair
                values.Add(new HeaderValue(headerKey));

                // Each pass takes one name and value pair, and ends only once the reads have moved
                // pos past the end of the header.
                while (pos < str.Length)
                {
                    // Find parameter name
                    headerKey = Extensions.TrimAndLower(str.Read(ref pos, '=', true));

                    HeaderValue kvp = new HeaderValue(headerKey);

                    // skip white space
                    str.SkipWhiteSpace(ref pos);

                    // Find an optionally quoted text
                    kvp.Value = str.ReadPossibleQuotedText(ref pos);

                    // Add new parameter key-value pair to the list
                    values.Add(kvp);
                }
            }

            // For a non-null header the scheme, added with only its name, comes first, and
            // parameters follow in header order.
            return values;
        }
    }
}
