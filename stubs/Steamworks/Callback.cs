// Stands in for Steamworks.NET's Callback<T>: a registration for a Steam event. Nothing ever
// dispatches one, as there is no Steam client or overlay here, so it keeps nothing.
namespace Steamworks
{
	public class Callback<T>
	{
		public delegate void DispatchDelegate(T param);

		public static Callback<T> Create(DispatchDelegate func)
		{
			return new Callback<T>();
		}
	}
}
