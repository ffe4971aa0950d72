// Stands in for SimpleJSON's JSONNode (the JSON library the game's scripts use): the base of every
// JSON value, with the reads, conversions, parsing and writing that the game calls.
using System.IO;
using System.Text;

namespace SimpleJSON
{
	public abstract class JSONNode
	{
		/// <summary>
		/// The value under the key. A key that is missing (or a node that is no object) gives a node
		/// that reads as 0, false and a null string.
		/// </summary>
		public virtual JSONNode this[string aKey]
		{
			get { return JSONMissing.instance; }
		}

		/// <summary>The value as text; null for null and missing values.</summary>
		public virtual string Value
		{
			get { return null; }
		}

		public virtual int AsInt
		{
			get { return 0; }
		}

		public virtual float AsFloat
		{
			get { return 0f; }
		}

		public virtual bool AsBool
		{
			get { return false; }
		}

		public abstract void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode);

		/// <summary>Compact JSON text that Parse reads back.</summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			WriteToStringBuilder(sb, 0, 0, JSONTextMode.Compact);
			return sb.ToString();
		}

		public static implicit operator string(JSONNode aNode)
		{
			return ReferenceEquals(aNode, null) ? null : aNode.Value;
		}

		public static implicit operator int(JSONNode aNode)
		{
			return ReferenceEquals(aNode, null) ? 0 : aNode.AsInt;
		}

		public static JSONNode Parse(string aJSON)
		{
			return JSONParser.Parse(aJSON);
		}

		/// <summary>Reads one JSON text (UTF-8) from the stream; the stream stays open.</summary>
		public static JSONNode LoadFromStream(Stream aData)
		{
			using (StreamReader reader = new StreamReader(aData, Encoding.UTF8, true, 4096, true))
			{
				return Parse(reader.ReadToEnd());
			}
		}

		internal static void WriteIndent(StringBuilder aSB, int aIndent)
		{
			aSB.Append('\n');
			aSB.Append(' ', aIndent);
		}

		internal static void WriteQuoted(StringBuilder aSB, string aText)
		{
			aSB.Append('"');
			foreach (char c in aText)
			{
				switch (c)
				{
					case '"': aSB.Append("\\\""); break;
					case '\\': aSB.Append("\\\\"); break;
					case '\n': aSB.Append("\\n"); break;
					case '\r': aSB.Append("\\r"); break;
					case '\t': aSB.Append("\\t"); break;
					case '\b': aSB.Append("\\b"); break;
					case '\f': aSB.Append("\\f"); break;
					default:
						if (c < ' ')
						{
							aSB.Append("\\u").Append(((int)c).ToString("x4"));
						}
						else
						{
							aSB.Append(c);
						}
						break;
				}
			}
			aSB.Append('"');
		}
	}
}
