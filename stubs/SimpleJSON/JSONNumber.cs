// Stands in for SimpleJSON's JSONNumber: a JSON number, written in the invariant culture so that
// it reads back to the same value.
using System;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
	public class JSONNumber : JSONNode
	{
		private readonly double data;

		public JSONNumber(double aData)
		{
			data = aData;
		}

		/// <summary>Keeps the float's own shortest text (0.1f stays 0.1), so AsFloat gives it back.</summary>
		public JSONNumber(float aData)
		{
			data = double.Parse(aData.ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
		}

		public override string Value
		{
			get
			{
				// JSON has no NaN or infinity.
				if (double.IsNaN(data) || double.IsInfinity(data))
				{
					return "null";
				}
				return data.ToString("R", CultureInfo.InvariantCulture);
			}
		}

		public override int AsInt
		{
			get { return (int)data; }
		}

		public override float AsFloat
		{
			get { return (float)data; }
		}

		public override bool AsBool
		{
			get { return data != 0.0; }
		}

		public override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode)
		{
			aSB.Append(Value);
		}
	}
}
