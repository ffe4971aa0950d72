// Part of the plain stand-in for the game engine (its networking, in one process): messages, connections and
// the instance id that names a spawned object.
namespace UnityEngine.Networking
{
	public abstract class MessageBase
	{
		public virtual void Serialize(NetworkWriter writer) {}
		public virtual void Deserialize(NetworkReader reader) {}
	}

	public delegate void NetworkMessageDelegate(NetworkMessage netMsg);

	public class NetworkMessage
	{
		public short msgType;
		public NetworkConnection conn;
		public NetworkReader reader;

		public TMsg ReadMessage<TMsg>() where TMsg : MessageBase, new()
		{
			TMsg msg = new TMsg();
			msg.Deserialize(reader);
			return msg;
		}
	}

	public class NetworkConnection
	{
		public readonly int connectionId;
		public readonly string address;

		public NetworkConnection(int connectionId, string address)
		{
			this.connectionId = connectionId;
			this.address = address;
		}
	}

	public struct NetworkInstanceId
	{
		public static readonly NetworkInstanceId Zero = new NetworkInstanceId(0);

		public uint Value { get; }

		public NetworkInstanceId(uint value) { Value = value; }

		public static bool operator ==(NetworkInstanceId c1, NetworkInstanceId c2) { return c1.Value == c2.Value; }
		public static bool operator !=(NetworkInstanceId c1, NetworkInstanceId c2) { return c1.Value != c2.Value; }
		public override bool Equals(object obj) { return obj is NetworkInstanceId other && other.Value == Value; }
		public override int GetHashCode() { return (int)Value; }
		public override string ToString() { return Value.ToString(); }
	}
}
