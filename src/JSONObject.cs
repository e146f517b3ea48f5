using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// A JSON value (null, string, number, bool, object or array) that parses and prints JSON text.
/// An object keeps its keys in order; text that is not JSON parses to a NULL value.
/// </summary>
public class JSONObject
{
	public enum Type
	{
		NULL,
		STRING,
		NUMBER,
		OBJECT,
		ARRAY,
		BOOL
	}

	public Type type;

	public List<JSONObject> list;

	/// <summary>The field names of an object, in the order of list; null for other values.</summary>
	public List<string> keys;

	public string str;

	public float n;

	public bool b;

	// The number as parsed or added; n holds it as a float, this keeps large integers exact.
	private double number;

	public JSONObject()
	{
		type = Type.NULL;
	}

	public JSONObject(Type t)
	{
		type = t;
		if (t == Type.OBJECT || t == Type.ARRAY)
		{
			list = new List<JSONObject>();
			if (t == Type.OBJECT)
			{
				keys = new List<string>();
			}
		}
	}

	public JSONObject(string str) : this(str, -2, false, false)
	{
	}

	/// <summary>
	/// Parses <paramref name="str"/>. maxDepth limits how many levels of objects and arrays are
	/// read (negative: no limit); a deeper container is kept as its raw text in a STRING value when
	/// storeLimit is set, else as NULL. parseStrNum makes string values that hold a number NUMBERs.
	/// </summary>
	public JSONObject(string str, int maxDepth, bool storeLimit, bool parseStrNum)
	{
		type = Type.NULL;
		if (string.IsNullOrEmpty(str))
		{
			return;
		}
		Parser parser = new Parser(str, maxDepth, storeLimit, parseStrNum);
		JSONObject parsed;
		if (!parser.TryParseDocument(out parsed))
		{
			return;
		}
		CopyFrom(parsed);
	}

	public bool IsNull
	{
		get { return type == Type.NULL; }
	}

	public bool IsString
	{
		get { return type == Type.STRING; }
	}

	public bool IsNumber
	{
		get { return type == Type.NUMBER; }
	}

	public bool isContainer
	{
		get { return type == Type.OBJECT || type == Type.ARRAY; }
	}

	public float f
	{
		get { return n; }
	}

	/// <summary>The number of elements of an array or fields of an object; 0 for other values.</summary>
	public int Count
	{
		get { return list == null ? 0 : list.Count; }
	}

	/// <summary>The element at index of an array (or the field at index of an object), or null.</summary>
	public JSONObject this[int index]
	{
		get
		{
			if (list == null || index < 0 || index >= list.Count)
			{
				return null;
			}
			return list[index];
		}
	}

	/// <summary>The field called name of an object, or null; setting it replaces or adds the field.</summary>
	public JSONObject this[string name]
	{
		get { return GetField(name); }
		set { SetField(name, value); }
	}

	public static implicit operator bool(JSONObject o)
	{
		return o != null;
	}

	/// <summary>
	/// Appends an element. A value that is no container yet, or an object without fields, becomes
	/// an array first; an object with fields gets the element as a field named by its position.
	/// </summary>
	public void Add(JSONObject obj)
	{
		if (type == Type.OBJECT && list.Count > 0)
		{
			AddField(list.Count.ToString(CultureInfo.InvariantCulture), obj);
			return;
		}
		if (type != Type.ARRAY)
		{
			MakeContainer(Type.ARRAY);
		}
		list.Add(obj ?? new JSONObject());
	}

	public void Add(string val)
	{
		Add(StringValue(val));
	}

	public void AddField(string name, JSONObject obj)
	{
		if (type != Type.OBJECT)
		{
			MakeContainer(Type.OBJECT);
		}
		keys.Add(name);
		list.Add(obj ?? new JSONObject());
	}

	public void AddField(string name, string val)
	{
		AddField(name, StringValue(val));
	}

	public void AddField(string name, int val)
	{
		AddField(name, NumberValue(val));
	}

	public void AddField(string name, long val)
	{
		AddField(name, NumberValue(val));
	}

	public void AddField(string name, float val)
	{
		AddField(name, NumberValue(val));
	}

	public void AddField(string name, bool val)
	{
		AddField(name, BoolValue(val));
	}

	public bool HasField(string name)
	{
		return IndexOfKey(name) >= 0;
	}

	/// <summary>The value of field <paramref name="name"/> of an object, or null.</summary>
	public JSONObject GetField(string name)
	{
		int i = IndexOfKey(name);
		return i < 0 ? null : list[i];
	}

	// Each GetField(ref field, name) sets field from the field called name when it holds a value of
	// that kind and returns true; else it leaves field as it is and returns false. A fallback third
	// argument is set instead when there is no such value; an onMissing one is called with the name.

	public bool GetField(ref string field, string name)
	{
		JSONObject o = GetField(name);
		if (o == null || o.type != Type.STRING)
		{
			return false;
		}
		field = o.str;
		return true;
	}

	public bool GetField(ref string field, string name, System.Action<string> onMissing)
	{
		if (GetField(ref field, name))
		{
			return true;
		}
		if (onMissing != null)
		{
			onMissing(name);
		}
		return false;
	}

	public bool GetField(out string field, string name, string fallback)
	{
		field = fallback;
		return GetField(ref field, name);
	}

	public bool GetField(ref int field, string name)
	{
		JSONObject o = GetField(name);
		if (o == null || o.type != Type.NUMBER)
		{
			return false;
		}
		field = (int)o.number;
		return true;
	}

	public bool GetField(ref int field, string name, int fallback)
	{
		if (GetField(ref field, name))
		{
			return true;
		}
		field = fallback;
		return false;
	}

	public bool GetField(ref float field, string name)
	{
		JSONObject o = GetField(name);
		if (o == null || o.type != Type.NUMBER)
		{
			return false;
		}
		field = o.n;
		return true;
	}

	public bool GetField(ref bool field, string name)
	{
		JSONObject o = GetField(name);
		if (o == null || o.type != Type.BOOL)
		{
			return false;
		}
		field = o.b;
		return true;
	}

	/// <summary>The JSON text of this value; indented over several lines when prettyPrint is set.</summary>
	public string Print(bool prettyPrint = false)
	{
		StringBuilder sb = new StringBuilder();
		Write(sb, prettyPrint, 0);
		return sb.ToString();
	}

	public byte[] ToBytes()
	{
		return Encoding.UTF8.GetBytes(Print());
	}

	public override string ToString()
	{
		return Print();
	}

	private void SetField(string name, JSONObject obj)
	{
		int i = IndexOfKey(name);
		if (i < 0)
		{
			AddField(name, obj);
		}
		else
		{
			list[i] = obj ?? new JSONObject();
		}
	}

	private int IndexOfKey(string name)
	{
		if (type != Type.OBJECT || keys == null)
		{
			return -1;
		}
		return keys.IndexOf(name);
	}

	private void MakeContainer(Type t)
	{
		type = t;
		list = new List<JSONObject>();
		keys = t == Type.OBJECT ? new List<string>() : null;
		str = null;
		n = 0f;
		number = 0.0;
		b = false;
	}

	private void CopyFrom(JSONObject o)
	{
		type = o.type;
		list = o.list;
		keys = o.keys;
		str = o.str;
		n = o.n;
		number = o.number;
		b = o.b;
	}

	private static JSONObject StringValue(string val)
	{
		if (val == null)
		{
			return new JSONObject();
		}
		JSONObject o = new JSONObject(Type.STRING);
		o.str = val;
		return o;
	}

	private static JSONObject NumberValue(double val)
	{
		JSONObject o = new JSONObject(Type.NUMBER);
		o.n = (float)val;
		o.number = val;
		return o;
	}

	private static JSONObject NumberValue(float val)
	{
		JSONObject o = new JSONObject(Type.NUMBER);
		o.n = val;
		o.number = double.Parse(val.ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
		return o;
	}

	private static JSONObject BoolValue(bool val)
	{
		JSONObject o = new JSONObject(Type.BOOL);
		o.b = val;
		return o;
	}

	private void Write(StringBuilder sb, bool pretty, int depth)
	{
		switch (type)
		{
		case Type.STRING:
			WriteString(sb, str);
			break;
		case Type.NUMBER:
			sb.Append(NumberText(number));
			break;
		case Type.BOOL:
			sb.Append(b ? "true" : "false");
			break;
		case Type.OBJECT:
		case Type.ARRAY:
			bool isObject = type == Type.OBJECT;
			sb.Append(isObject ? '{' : '[');
			for (int i = 0; i < list.Count; i++)
			{
				if (i > 0)
				{
					sb.Append(',');
				}
				if (pretty)
				{
					sb.Append('\n').Append('\t', depth + 1);
				}
				if (isObject)
				{
					WriteString(sb, keys[i]);
					sb.Append(pretty ? ": " : ":");
				}
				JSONObject item = list[i];
				if (item == null)
				{
					sb.Append("null");
				}
				else
				{
					item.Write(sb, pretty, depth + 1);
				}
			}
			if (pretty && list.Count > 0)
			{
				sb.Append('\n').Append('\t', depth);
			}
			sb.Append(isObject ? '}' : ']');
			break;
		default:
			sb.Append("null");
			break;
		}
	}

	private static string NumberText(double val)
	{
		if (double.IsNaN(val) || double.IsInfinity(val))
		{
			return "null";
		}
		if (val == System.Math.Floor(val) && System.Math.Abs(val) < 9007199254740992.0)
		{
			return ((long)val).ToString(CultureInfo.InvariantCulture);
		}
		return val.ToString("R", CultureInfo.InvariantCulture);
	}

	private static void WriteString(StringBuilder sb, string s)
	{
		sb.Append('"');
		foreach (char c in s)
		{
			switch (c)
			{
			case '"':
				sb.Append("\\\"");
				break;
			case '\\':
				sb.Append("\\\\");
				break;
			case '\n':
				sb.Append("\\n");
				break;
			case '\r':
				sb.Append("\\r");
				break;
			case '\t':
				sb.Append("\\t");
				break;
			case '\b':
				sb.Append("\\b");
				break;
			case '\f':
				sb.Append("\\f");
				break;
			default:
				if (c < ' ')
				{
					sb.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
				}
				else
				{
					sb.Append(c);
				}
				break;
			}
		}
		sb.Append('"');
	}

	private class Parser
	{
		private readonly string text;

		private readonly int maxDepth;

		private readonly bool storeLimit;

		private readonly bool parseStrNum;

		private int pos;

		public Parser(string text, int maxDepth, bool storeLimit, bool parseStrNum)
		{
			this.text = text;
			this.maxDepth = maxDepth;
			this.storeLimit = storeLimit;
			this.parseStrNum = parseStrNum;
		}

		public bool TryParseDocument(out JSONObject result)
		{
			pos = 0;
			SkipWhitespace();
			if (!TryParseValue(0, out result))
			{
				return false;
			}
			SkipWhitespace();
			return pos == text.Length;
		}

		private bool TryParseValue(int depth, out JSONObject result)
		{
			result = null;
			if (pos >= text.Length)
			{
				return false;
			}
			char c = text[pos];
			if (c == '{' || c == '[')
			{
				if (maxDepth >= 0 && depth >= maxDepth)
				{
					return SkipContainer(out result);
				}
				return c == '{' ? TryParseObject(depth, out result) : TryParseArray(depth, out result);
			}
			if (c == '"')
			{
				string s;
				if (!TryParseString(out s))
				{
					return false;
				}
				double num;
				if (parseStrNum && TryParseNumberText(s, out num))
				{
					result = NumberValue(num);
				}
				else
				{
					result = StringValue(s);
				}
				return true;
			}
			if (Match("true"))
			{
				result = BoolValue(true);
				return true;
			}
			if (Match("false"))
			{
				result = BoolValue(false);
				return true;
			}
			if (Match("null"))
			{
				result = new JSONObject();
				return true;
			}
			return TryParseNumber(out result);
		}

		private bool TryParseObject(int depth, out JSONObject result)
		{
			result = new JSONObject(Type.OBJECT);
			pos++;
			SkipWhitespace();
			if (pos < text.Length && text[pos] == '}')
			{
				pos++;
				return true;
			}
			while (true)
			{
				SkipWhitespace();
				string key;
				if (pos >= text.Length || text[pos] != '"' || !TryParseString(out key))
				{
					return false;
				}
				SkipWhitespace();
				if (pos >= text.Length || text[pos] != ':')
				{
					return false;
				}
				pos++;
				SkipWhitespace();
				JSONObject value;
				if (!TryParseValue(depth + 1, out value))
				{
					return false;
				}
				result.keys.Add(key);
				result.list.Add(value);
				SkipWhitespace();
				if (pos >= text.Length)
				{
					return false;
				}
				if (text[pos] == ',')
				{
					pos++;
					continue;
				}
				if (text[pos] == '}')
				{
					pos++;
					return true;
				}
				return false;
			}
		}

		private bool TryParseArray(int depth, out JSONObject result)
		{
			result = new JSONObject(Type.ARRAY);
			pos++;
			SkipWhitespace();
			if (pos < text.Length && text[pos] == ']')
			{
				pos++;
				return true;
			}
			while (true)
			{
				SkipWhitespace();
				JSONObject value;
				if (!TryParseValue(depth + 1, out value))
				{
					return false;
				}
				result.list.Add(value);
				SkipWhitespace();
				if (pos >= text.Length)
				{
					return false;
				}
				if (text[pos] == ',')
				{
					pos++;
					continue;
				}
				if (text[pos] == ']')
				{
					pos++;
					return true;
				}
				return false;
			}
		}

		// A container below the depth limit: steps over it and keeps its text or a NULL value.
		private bool SkipContainer(out JSONObject result)
		{
			result = null;
			int start = pos;
			int level = 0;
			while (pos < text.Length)
			{
				char c = text[pos];
				if (c == '"')
				{
					string s;
					if (!TryParseString(out s))
					{
						return false;
					}
					continue;
				}
				pos++;
				if (c == '{' || c == '[')
				{
					level++;
				}
				else if (c == '}' || c == ']')
				{
					level--;
					if (level == 0)
					{
						result = storeLimit ? StringValue(text.Substring(start, pos - start)) : new JSONObject();
						return true;
					}
				}
			}
			return false;
		}

		private bool TryParseString(out string result)
		{
			result = null;
			pos++;
			StringBuilder sb = new StringBuilder();
			while (pos < text.Length)
			{
				char c = text[pos++];
				if (c == '"')
				{
					result = sb.ToString();
					return true;
				}
				if (c != '\\')
				{
					sb.Append(c);
					continue;
				}
				if (pos >= text.Length)
				{
					return false;
				}
				char e = text[pos++];
				switch (e)
				{
				case '"':
				case '\\':
				case '/':
					sb.Append(e);
					break;
				case 'b':
					sb.Append('\b');
					break;
				case 'f':
					sb.Append('\f');
					break;
				case 'n':
					sb.Append('\n');
					break;
				case 'r':
					sb.Append('\r');
					break;
				case 't':
					sb.Append('\t');
					break;
				case 'u':
					int code;
					if (pos + 4 > text.Length || !int.TryParse(text.Substring(pos, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
					{
						return false;
					}
					sb.Append((char)code);
					pos += 4;
					break;
				default:
					return false;
				}
			}
			return false;
		}

		private bool TryParseNumber(out JSONObject result)
		{
			result = null;
			int start = pos;
			while (pos < text.Length && "+-0123456789.eE".IndexOf(text[pos]) >= 0)
			{
				pos++;
			}
			double num;
			if (pos == start || !TryParseNumberText(text.Substring(start, pos - start), out num))
			{
				return false;
			}
			result = NumberValue(num);
			return true;
		}

		private static bool TryParseNumberText(string s, out double num)
		{
			return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out num);
		}

		private bool Match(string word)
		{
			if (string.CompareOrdinal(text, pos, word, 0, word.Length) != 0)
			{
				return false;
			}
			pos += word.Length;
			return true;
		}

		private void SkipWhitespace()
		{
			while (pos < text.Length && char.IsWhiteSpace(text[pos]))
			{
				pos++;
			}
		}
	}
}
