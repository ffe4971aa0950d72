// Stands in for Steamworks.NET's Callback<T>: a registration for a Steam event. It keeps the
// delegate; nothing ever dispatches one, as there is no Steam client or overlay here.
namespace Steamworks
{
	public class Callback<T>
	{
		public delegate void DispatchDelegate(T param);

		private readonly DispatchDelegate func;

		private Callback(DispatchDelegate dispatch)
		{
			func = dispatch;
		}

		public static Callback<T> Create(DispatchDelegate func)
		{
			return new Callback<T>(func);
		}
	}
}
