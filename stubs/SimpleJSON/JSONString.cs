// Stands in for SimpleJSON's JSONString: a JSON string; its number and bool reads parse the text.
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
	public class JSONString : JSONNode
	{
		private readonly string data;

		public JSONString(string aData)
		{
			data = aData;
		}

		public override string Value
		{
			get { return data; }
		}

		public override int AsInt
		{
			get
			{
				int i;
				if (int.TryParse(data, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
				{
					return i;
				}
				return (int)AsDouble();
			}
		}

		public override float AsFloat
		{
			get { return (float)AsDouble(); }
		}

		public override bool AsBool
		{
			get
			{
				bool b;
				// Text that is neither a bool nor a number reads false here; SimpleJSON gives true
				// for any non-empty text.
				return bool.TryParse(data, out b) ? b : AsDouble() != 0.0;
			}
		}

		private double AsDouble()
		{
			double d;
			return double.TryParse(data, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0.0;
		}

		public override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode)
		{
			WriteQuoted(aSB, data);
		}
	}
}
