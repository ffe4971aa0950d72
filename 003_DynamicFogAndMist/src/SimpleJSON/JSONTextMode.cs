/*
 * Two JSON text modes, where Compact is zero and Indent is one.
 */
namespace SimpleJSON
{
	public enum JSONTextMode
	{
		Compact,
		Indent
	}
}
