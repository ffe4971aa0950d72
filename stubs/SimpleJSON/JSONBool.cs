// Stands in for SimpleJSON's JSONBool: a JSON true or false.
using System.Text;

namespace SimpleJSON
{
	public class JSONBool : JSONNode
	{
		private readonly bool data;

		public JSONBool(bool aData)
		{
			data = aData;
		}

		public override string Value
		{
			get { return data ? "true" : "false"; }
		}

		public override int AsInt
		{
			get { return data ? 1 : 0; }
		}

		public override float AsFloat
		{
			get { return data ? 1f : 0f; }
		}

		public override bool AsBool
		{
			get { return data; }
		}

		public override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode)
		{
			aSB.Append(Value);
		}
	}
}
