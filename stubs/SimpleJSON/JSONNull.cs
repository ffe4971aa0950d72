// Stands in for SimpleJSON's JSONNull: the JSON value null.
using System.Text;

namespace SimpleJSON
{
	public class JSONNull : JSONNode
	{
		public override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode)
		{
			aSB.Append("null");
		}
	}
}
