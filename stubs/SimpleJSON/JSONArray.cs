// Stands in for SimpleJSON's JSONArray: a JSON array, so that every valid JSON text can be read and
// written back (the game itself only reads objects).
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
	public class JSONArray : JSONNode
	{
		private readonly List<JSONNode> items = new List<JSONNode>();

		internal void AddItem(JSONNode aItem)
		{
			items.Add(aItem);
		}

		public override string Value
		{
			get { return ToString(); }
		}

		public override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode)
		{
			aSB.Append('[');
			for (int i = 0; i < items.Count; i++)
			{
				if (i > 0)
				{
					aSB.Append(',');
				}
				if (aMode == JSONTextMode.Indent)
				{
					WriteIndent(aSB, aIndent + aIndentInc);
				}
				items[i].WriteToStringBuilder(aSB, aIndent + aIndentInc, aIndentInc, aMode);
			}
			if (aMode == JSONTextMode.Indent && items.Count > 0)
			{
				WriteIndent(aSB, aIndent);
			}
			aSB.Append(']');
		}
	}
}
