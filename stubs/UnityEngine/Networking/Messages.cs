// Part of the plain stand-in for the game engine (its networking, in one process): messages, connections and
// the instance id that names a spawned object.
namespace UnityEngine.Networking
{
	// The game's messages carry no data and its handlers read none: a message is only its arrival.
	public abstract class MessageBase {}

	public delegate void NetworkMessageDelegate(NetworkMessage netMsg);

	public class NetworkMessage {}

	public class NetworkConnection {}

	public struct NetworkInstanceId
	{
		public static readonly NetworkInstanceId Zero = new NetworkInstanceId(0);

		public uint Value { get; }

		public NetworkInstanceId(uint value) { Value = value; }

		public static bool operator ==(NetworkInstanceId c1, NetworkInstanceId c2) { return c1.Value == c2.Value; }
		public static bool operator !=(NetworkInstanceId c1, NetworkInstanceId c2) { return c1.Value != c2.Value; }
		public override bool Equals(object obj) { return obj is NetworkInstanceId other && other.Value == Value; }
		public override int GetHashCode() { return (int)Value; }
	}
}
