// Stand-in for the Inter.Common library, which can't be had: reading posted values and trimming
// text. None of these returns null.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web;

namespace Inter.Common.Extensions
{
    public static class RequestExtensions
    {
        public static string PostString(this HttpRequest request, string name)
        {
            return request.Form[name] ?? string.Empty;
        }

        public static int PostInt(this HttpRequest request, string name, int value)
        {
            int posted;
            return int.TryParse(request.Form[name], out posted) ? posted : value;
        }

        public static bool PostBoolean(this HttpRequest request, string name)
        {
            return request.PostBoolean(name, false);
        }

        public static bool PostBoolean(this HttpRequest request, string name, bool value)
        {
            string posted = request.Form[name];
            if (posted == null)
                return value;
            posted = posted.ToLower();
            return posted == "true" || posted == "on" || posted == "1";
        }

        public static Guid PostGuid(this HttpRequest request, string name)
        {
            Guid value;
            return Guid.TryParse(request.Form[name], out value) ? value : Guid.Empty;
        }

        public static IEnumerable<string> PostStringEnum(this HttpRequest request, string name)
        {
            return request.Form.GetValues(name) ?? new string[0];
        }

        public static int GetInt(this HttpRequest request, string name)
        {
            return request.GetInt(name, 0);
        }

        public static int GetInt(this HttpRequest request, string name, int value)
        {
            int got;
            return int.TryParse(request.QueryString[name], out got) ? got : value;
        }

        public static Guid GetGuid(this HttpRequest request, string name)
        {
            return request.GetGuid(name, Guid.Empty);
        }

        public static Guid GetGuid(this HttpRequest request, string name, Guid value)
        {
            Guid got;
            return Guid.TryParse(request.QueryString[name], out got) ? got : value;
        }
    }

    public static class StringExtensions
    {
        private static readonly Regex Tags = new Regex("<[^>]*>");

        public static bool IsNullOrEmpty(this string text)
        {
            return string.IsNullOrEmpty(text);
        }

        public static bool IsEmpty(this string text)
        {
            return string.IsNullOrEmpty(text) || text.Trim().Length == 0;
        }

        public static string HoldReadability(this string text, int length)
        {
            return Tags.Replace(text ?? string.Empty, string.Empty).Trim().Holdcn(length);
        }

        public static string Holdcn(this string text, int length)
        {
            text = text ?? string.Empty;
            return text.Length > length ? text.Substring(0, length) : text;
        }

        public static string FilerScriptAndStyle(this string text)
        {
            return Regex.Replace(text ?? string.Empty, @"<(script|style)\b[\s\S]*?</\1\s*>", string.Empty, RegexOptions.IgnoreCase);
        }

        public static string FilterHtml(this string text, int length)
        {
            return Tags.Replace(text ?? string.Empty, string.Empty).Holdcn(length);
        }
    }
}
