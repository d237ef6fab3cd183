// Stand-in for BestHTTP's BestHTTP.Forms.HTTPUrlEncodedForm, as far as src calls it: the static
// EscapeString, which percent-encodes a string for a URL query or form body (RFC 3986 unreserved
// characters stay as they are).
using System;

namespace BestHTTP.Forms
{
    public sealed class HTTPUrlEncodedForm
    {
        public static string EscapeString(string originalString)
        {
            return Uri.EscapeDataString(originalString);
        }
    }
}
