/*
 * Contract with just two callbacks, one for opening and one for closing.
 */
namespace JalveVo
{
	public interface GUI
	{
		void OnOpened();

		void OnClosed();
	}
}
