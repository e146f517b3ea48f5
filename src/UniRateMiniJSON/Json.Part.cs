/*
 * Converts between JSON text and plain C# values. Parser reads the text one character at a time
 * with Peek and Read. ParseValue looks at the first non-whitespace character and hands off to the
 * object, array, string or number reader, and those readers call ParseValue again for nested
 * values. Malformed objects and arrays come back as null instead of throwing. Serializer walks a
 * value recursively and appends to one builder, escaping strings down to printable ASCII; each
 * Parse or Serialize call makes its own instance, so the two share no state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UniRateMiniJSON
{
    /// <summary>
    /// The reading and writing halves of the small JSON helper: objects become
    /// Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;, numbers long (no fraction or
    /// exponent) or double, and true/false/null their C# values.
    /// </summary>
    public static partial class Json
    {
        sealed partial class Parser
        {
            /// <summary>
            /// Only one top-level value is read before the instance is disposed, so trailing text
            /// is ignored: "1 2" gives 1L.
            /// </summary>
            public static object Parse(string jsonString)
            {
                using (Parser instance = new Parser(jsonString))
                {
                    return instance.ParseValue();
                }
            }

            char PeekChar
            {
                // Callers check AtEnd first, since the -1 that Peek returns at the end cannot be
                // converted to a char.
                get { return Convert.ToChar(json.Peek()); }
            }

            bool AtEnd
            {
                get { return json.Peek() == -1; }
            }

            void SkipWhiteSpace()
            {
                while (!AtEnd && char.IsWhiteSpace(PeekChar))
                {
                    json.Read();
                }
            }

            object ParseValue()
            {
                SkipWhiteSpace();
                // Empty or whitespace-only input gives null, the same result as the literal null.
                if (AtEnd)
                {
                    return null;
                }
                char c = PeekChar;
                switch (c)
                {
                    case '{':
                        return ParseObject();
                    case '[':
                        return ParseArray();
                    case '"':
                        return ParseString();
                }
                // Numbers must start with '-' or a digit; a leading '+' or '.' takes the word path
                // and yields null.
                if (c == '-' || char.IsDigit(c))
                {
                    return ParseNumber();
                }
                // Any other run of characters up to a delimiter counts as a word, so "null", "nul"
                // and unknown words all return null without an error.
                string word = NextWord();
                switch (word)
                {
                    case "true":
                        return true;
                    case "false":
                        return false;
                }
                return null;
            }

            Dictionary<string, object> ParseObject()
            {
                Dictionary<string, object> table = new Dictionary<string, object>();
                json.Read(); // {
                // Commas are skipped, not required, so {"a":1 "b":2} and {,"a":1} both parse; with
                // a duplicate key the indexer keeps the last value.
                while (true)
                {
                    SkipWhiteSpace();
                    if (AtEnd)
                    {
                        return null;
                    }
                    char c = PeekChar;
                    if (c == '}')
                    {
                        json.Read();
                        return table;
                    }
                    if (c == ',')
                    {
                        json.Read();
                        continue;
                    }
                    // A non-string key or a missing colon makes the whole object null, and any
                    // enclosing container goes on reading from the current position.
                    if (c != '"')
                    {
                        return null;
                    }
                    string name = ParseString();
                    SkipWhiteSpace();
                    if (AtEnd || PeekChar != ':')
                    {
                        return null;
                    }
                    json.Read(); // :
                    table[name] = ParseValue();
                }
            }

            List<object> ParseArray()
            {
                List<object> array = new List<object>();
                json.Read(); // [
                // As in objects, commas are optional separators: [1 2] and [1,,2] both give [1L,
                // 2L], and the empty slot adds no null.
                while (true)
                {
                    SkipWhiteSpace();
                    if (AtEnd)
                    {
                        return null;
                    }
                    char c = PeekChar;
                    if (c == ']')
                    {
                        json.Read();
                        return array;
                    }
                    if (c == ',')
                    {
                        json.Read();
                        continue;
                    }
                    array.Add(ParseValue());
                }
            }

            string ParseString()
            {
                StringBuilder s = new StringBuilder();
                json.Read(); // opening quote
                // A string with no closing quote ends at the end of input and returns what was
                // read so far.
                while (!AtEnd)
                {
                    char c = Convert.ToChar(json.Read());
                    if (c == '"')
                    {
                        break;
                    }
                    if (c != '\\')
                    {
                        s.Append(c);
                        continue;
                    }
                    if (AtEnd)
                    {
                        break;
                    }
                    c = Convert.ToChar(json.Read());
                    switch (c)
                    {
                        case 'b': s.Append('\b'); break;
                        case 'f': s.Append('\f'); break;
                        case 'n': s.Append('\n'); break;
                        case 'r': s.Append('\r'); break;
                        case 't': s.Append('\t'); break;
                        case 'u':
                            char[] hex = new char[4];
                            int read = json.Read(hex, 0, 4);
                            int code;
                            if (read == 4 && int.TryParse(new string(hex), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
                            {
                                s.Append((char)code);
                            }
                            break;
                        // Any other escaped character stands for itself, which covers \", \\ and
                        // \/.
                        default: s.Append(c); break;
                    }
                }
                return s.ToString();
            }

            object ParseNumber()
            {
                string number = NextWord();
                if (ParseNumberAheadCache == null)
                {
                    ParseNumberAheadCache = new Dictionary<string, int>();
                }
                // Text with no '.', 'e' or 'E' becomes a long when it fits: "42" gives 42L. A
                // value too large for long, such as "99999999999999999999", falls through to
                // double, and "1.5" or "2e3" goes straight to double.
                if (number.IndexOfAny(new char[] { '.', 'e', 'E' }) == -1)
                {
                    long parsedInt;
                    if (long.TryParse(number, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsedInt))
                    {
                        return parsedInt;
                    }
                }
                double parsedDouble;
                // If double parsing also fails, as for "-" or "1x", the result is 0.0, because
                // TryParse leaves zero in the out value.
                double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out parsedDouble);
                return parsedDouble;
            }

            string NextWord()
            {
                StringBuilder word = new StringBuilder();
                while (!AtEnd)
                {
                    char c = PeekChar;
                    // These delimiters are the characters the callers look for next, so a word
                    // never swallows a comma, colon, bracket or quote.
                    if (char.IsWhiteSpace(c) || c == ',' || c == ':' || c == ']' || c == '}' || c == '[' || c == '{' || c == '"')
                    {
                        break;
                    }
                    word.Append(c);
                    json.Read();
                }
                return word.ToString();
            }
        }

        sealed partial class Serializer
        {
            /// <summary>
            /// The whole text is built in one StringBuilder; values of unknown types still produce
            /// output through SerializeOther.
            /// </summary>
            public static string Serialize(object obj)
            {
                Serializer instance = new Serializer();
                instance.SerializeValue(obj);
                return instance.builder.ToString();
            }

            void SerializeValue(object value)
            {
                if (value == null)
                {
                    builder.Append("null");
                }
                else if (value is string)
                {
                    SerializeString((string)value);
                }
                else if (value is bool)
                {
                    builder.Append((bool)value ? "true" : "false");
                }
                else if (value is IDictionary)
                {
                    SerializeObject((IDictionary)value);
                }
                else if (value is IList)
                {
                    SerializeArray((IList)value);
                }
                else if (value is char)
                {
                    // A char is written as a one-character JSON string.
                    SerializeString(new string((char)value, 1));
                }
                else
                {
                    SerializeOther(value);
                }
            }

            void SerializeObject(IDictionary obj)
            {
                bool first = true;
                builder.Append('{');
                // Keys are written with ToString, so non-string keys become JSON strings; entries
                // follow the dictionary's enumeration order, and a null value is written as null.
                foreach (object key in obj.Keys)
                {
                    if (!first)
                    {
                        builder.Append(',');
                    }
                    SerializeString(key.ToString());
                    builder.Append(':');
                    SerializeValue(obj[key]);
                    first = false;
                }
                builder.Append('}');
            }

            void SerializeArray(IList array)
            {
                builder.Append('[');
                for (int i = 0; i < array.Count; i++)
                {
                    if (i > 0)
                    {
                        builder.Append(',');
                    }
                    SerializeValue(array[i]);
                }
                builder.Append(']');
            }

            void SerializeString(string str)
            {
                builder.Append('"');
                foreach (char c in str)
                {
                    switch (c)
                    {
                        case '"': builder.Append("\\\""); break;
                        case '\\': builder.Append("\\\\"); break;
                        case '\b': builder.Append("\\b"); break;
                        case '\f': builder.Append("\\f"); break;
                        case '\n': builder.Append("\\n"); break;
                        case '\r': builder.Append("\\r"); break;
                        case '\t': builder.Append("\\t"); break;
                        default:
                            if (c < ' ' || c > '~')
                            {
                                builder.Append("\\u");
                                builder.Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
                            }
                            else
                            {
                                builder.Append(c);
                            }
                            break;
                    }
                }
                builder.Append('"');
            }

            void SerializeOther(object value)
            {
                if (value is float || value is double || value is decimal)
                {
                    // Float, double and decimal are all converted to double and written in the
                    // round-trip "R" format, culture-invariant, so the decimal separator is always
                    // '.'.
                    builder.Append(Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture));
                }
                else if (value is int || value is uint || value is long || value is sbyte || value is byte || value is short || value is ushort || value is ulong)
                {
                    // Integer types are written as plain invariant digits with no quotes.
                    builder.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
                }
                else
                {
                    // Anything else, such as an enum, is written as its ToString text in quotes.
                    SerializeString(value.ToString());
                }
            }
        }
    }
}
