// Stands in for SimpleJSON's text reader: parses one JSON text (RFC 8259) into JSONNode values.
using System;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
	internal sealed class JSONParser
	{
		private readonly string text;
		private int pos;

		private JSONParser(string aText)
		{
			text = aText;
		}

		/// <summary>
		/// This parser is strict: single-quoted strings, unquoted words and text after the value
		/// throw a FormatException, whereas SimpleJSON's own parser accepts such loose text.
		/// </summary>
		internal static JSONNode Parse(string aJSON)
		{
			if (aJSON == null)
			{
				throw new ArgumentNullException("aJSON");
			}
			JSONParser parser = new JSONParser(aJSON);
			// A byte order mark left in the text is not part of the JSON.
			if (aJSON.Length > 0 && aJSON[0] == '\uFEFF')
			{
				parser.pos = 1;
			}
			JSONNode node = parser.ReadValue();
			parser.SkipWhitespace();
			if (parser.pos != aJSON.Length)
			{
				throw parser.Error("unexpected text after the value");
			}
			return node;
		}

		private FormatException Error(string aWhat)
		{
			return new FormatException("JSON: " + aWhat + " at position " + pos);
		}

		private void SkipWhitespace()
		{
			while (pos < text.Length && (text[pos] == ' ' || text[pos] == '\t' || text[pos] == '\n' || text[pos] == '\r'))
			{
				pos++;
			}
		}

		private void Expect(char c)
		{
			SkipWhitespace();
			if (pos >= text.Length || text[pos] != c)
			{
				throw Error("expected '" + c + "'");
			}
			pos++;
		}

		private bool Take(char c)
		{
			SkipWhitespace();
			if (pos < text.Length && text[pos] == c)
			{
				pos++;
				return true;
			}
			return false;
		}

		private JSONNode ReadValue()
		{
			SkipWhitespace();
			if (pos >= text.Length)
			{
				throw Error("unexpected end");
			}
			char c = text[pos];
			if (c == '{') return ReadObject();
			if (c == '[') return ReadArray();
			if (c == '"') return new JSONString(ReadString());
			if (c == '-' || (c >= '0' && c <= '9')) return ReadNumber();
			if (ReadWord("true")) return new JSONBool(true);
			if (ReadWord("false")) return new JSONBool(false);
			if (ReadWord("null")) return new JSONNull();
			throw Error("unexpected '" + c + "'");
		}

		private bool ReadWord(string aWord)
		{
			if (string.CompareOrdinal(text, pos, aWord, 0, aWord.Length) == 0)
			{
				pos += aWord.Length;
				return true;
			}
			return false;
		}

		private JSONObject ReadObject()
		{
			JSONObject obj = new JSONObject();
			pos++;
			if (Take('}'))
			{
				return obj;
			}
			do
			{
				SkipWhitespace();
				if (pos >= text.Length || text[pos] != '"')
				{
					throw Error("expected a key");
				}
				string key = ReadString();
				Expect(':');
				obj.Add(key, ReadValue());
			}
			while (Take(','));
			Expect('}');
			return obj;
		}

		private JSONArray ReadArray()
		{
			JSONArray array = new JSONArray();
			pos++;
			if (Take(']'))
			{
				return array;
			}
			do
			{
				array.AddItem(ReadValue());
			}
			while (Take(','));
			Expect(']');
			return array;
		}

		private string ReadString()
		{
			pos++;
			StringBuilder sb = new StringBuilder();
			while (true)
			{
				if (pos >= text.Length)
				{
					throw Error("unterminated string");
				}
				char c = text[pos++];
				if (c == '"')
				{
					return sb.ToString();
				}
				if (c != '\\')
				{
					sb.Append(c);
					continue;
				}
				if (pos >= text.Length)
				{
					throw Error("unterminated string");
				}
				char e = text[pos++];
				switch (e)
				{
					case '"': sb.Append('"'); break;
					case '\\': sb.Append('\\'); break;
					case '/': sb.Append('/'); break;
					case 'b': sb.Append('\b'); break;
					case 'f': sb.Append('\f'); break;
					case 'n': sb.Append('\n'); break;
					case 'r': sb.Append('\r'); break;
					case 't': sb.Append('\t'); break;
					case 'u':
						int code;
						if (pos + 4 > text.Length || !int.TryParse(text.Substring(pos, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
						{
							throw Error("bad \\u escape");
						}
						sb.Append((char)code);
						pos += 4;
						break;
					default:
						throw Error("bad escape '\\" + e + "'");
				}
			}
		}

		private JSONNumber ReadNumber()
		{
			int start = pos;
			while (pos < text.Length && "+-0123456789.eE".IndexOf(text[pos]) >= 0)
			{
				pos++;
			}
			double d;
			if (!double.TryParse(text.Substring(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
			{
				throw Error("bad number");
			}
			return new JSONNumber(d);
		}
	}
}
