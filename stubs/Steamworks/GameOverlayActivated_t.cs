// Stands in for Steamworks.NET's GameOverlayActivated_t: the overlay event (m_bActive != 0 = opened).
namespace Steamworks
{
	public struct GameOverlayActivated_t
	{
		public byte m_bActive;
	}
}
