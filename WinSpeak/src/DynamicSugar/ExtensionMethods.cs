using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DynamicSugar
{
    /// <summary>
    /// String, dictionary and reflection helpers used across WinSpeak.
    /// </summary>
    public static class ExtensionMethods
    {
        /// <summary>
        /// Splits a text into its lines, on CRLF or a lone LF.
        /// </summary>
        public static List<string> SplitByCRLF(this string text)
        {
            return text.Replace("\r\n", "\n").Split('\n').ToList();
        }

        /// <summary>
        /// Returns the value of the public instance or static property named, or null when the
        /// object has no such property.
        /// </summary>
        public static object GetProperty(this object o, string propertyName)
        {
            var property = o.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
            return property?.GetValue(property.GetGetMethod().IsStatic ? null : o);
        }

        /// <summary>
        /// Formats each entry with itemFormat ({0} key, {1} value), joined by separator, between
        /// prefix and suffix.
        /// </summary>
        public static string Format<K, V>(this IDictionary<K, V> dictionary, string itemFormat, string separator, string prefix, string suffix)
        {
            return prefix + string.Join(separator, dictionary.Select(kvp => string.Format(itemFormat, kvp.Key, kvp.Value))) + suffix;
        }

        /// <summary>
        /// Replaces each openDelimiter + property name + closeDelimiter in the text with the value
        /// of that property of the object, for example "[UserName]" with new { UserName }.
        /// </summary>
        public static string Template(this string text, object values, string openDelimiter, string closeDelimiter)
        {
            foreach (var property in values.GetType().GetProperties())
                text = text.Replace(openDelimiter + property.Name + closeDelimiter, property.GetValue(values)?.ToString() ?? "");
            return text;
        }
    }
}
