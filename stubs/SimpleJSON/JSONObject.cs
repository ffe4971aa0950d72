// Stands in for SimpleJSON's JSONObject: a JSON object whose keys keep their order, with the
// game's own Put(key, value) that stores an int, float, bool or string as the matching node.
using System;
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
	public class JSONObject : JSONNode
	{
		private readonly List<string> keys = new List<string>();
		private readonly Dictionary<string, JSONNode> values = new Dictionary<string, JSONNode>();

		public override JSONNode this[string aKey]
		{
			get
			{
				JSONNode node;
				if (aKey != null && values.TryGetValue(aKey, out node))
				{
					return node;
				}
				return base[aKey];
			}
		}

		public int Count
		{
			get { return keys.Count; }
		}

		public override string Value
		{
			get { return ToString(); }
		}

		public bool ContainsKey(string aKey)
		{
			return aKey != null && values.ContainsKey(aKey);
		}

		/// <summary>Sets the key, replacing a value it already has.</summary>
		public void Add(string aKey, JSONNode aItem)
		{
			if (aKey == null)
			{
				throw new ArgumentNullException("aKey");
			}
			if (!values.ContainsKey(aKey))
			{
				keys.Add(aKey);
			}
			values[aKey] = aItem ?? new JSONNull();
		}

		/// <summary>Sets the key to an int, float, double, bool, string, node or null.</summary>
		public void Put(string aKey, object aValue)
		{
			Add(aKey, ToNode(aValue));
		}

		public JSONNode Remove(string aKey)
		{
			JSONNode node;
			if (aKey == null || !values.TryGetValue(aKey, out node))
			{
				return null;
			}
			values.Remove(aKey);
			keys.Remove(aKey);
			return node;
		}

		private static JSONNode ToNode(object aValue)
		{
			if (aValue == null) return new JSONNull();
			if (aValue is JSONNode) return (JSONNode)aValue;
			if (aValue is string) return new JSONString((string)aValue);
			if (aValue is bool) return new JSONBool((bool)aValue);
			if (aValue is float) return new JSONNumber((float)aValue);
			if (aValue is double) return new JSONNumber((double)aValue);
			if (aValue is int || aValue is long || aValue is short || aValue is byte || aValue is uint)
			{
				return new JSONNumber(Convert.ToDouble(aValue));
			}
			throw new ArgumentException("No JSON value for a " + aValue.GetType().Name, "aValue");
		}

		public override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode)
		{
			bool indent = aMode == JSONTextMode.Indent;
			aSB.Append('{');
			for (int i = 0; i < keys.Count; i++)
			{
				if (i > 0)
				{
					aSB.Append(',');
				}
				if (indent)
				{
					WriteIndent(aSB, aIndent + aIndentInc);
				}
				WriteQuoted(aSB, keys[i]);
				aSB.Append(indent ? " : " : ":");
				values[keys[i]].WriteToStringBuilder(aSB, aIndent + aIndentInc, aIndentInc, aMode);
			}
			if (indent && keys.Count > 0)
			{
				WriteIndent(aSB, aIndent);
			}
			aSB.Append('}');
		}
	}
}
