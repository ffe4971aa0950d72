// Stands in for SimpleJSON's answer to a missing key: a value that reads as 0, false and a null
// string (the game reads keys that older settings files do not have).
using System.Text;

namespace SimpleJSON
{
	internal sealed class JSONMissing : JSONNode
	{
		internal static readonly JSONMissing instance = new JSONMissing();

		public override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode)
		{
			aSB.Append("null");
		}
	}
}
