// Part of the plain stand-in for the game engine (its networking, in one process): a real binary writer and
// reader for network messages. Packed integers are 7-bit variable-length; a GameObject travels as its netId.
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
	public class NetworkWriter
	{
		private readonly MemoryStream stream = new MemoryStream();
		private readonly BinaryWriter writer;

		public NetworkWriter() { writer = new BinaryWriter(stream, Encoding.UTF8); }

		public void Write(short value) { writer.Write(value); }
		public void Write(string value) { writer.Write(value ?? string.Empty); }
		public void Write(Vector3 value) { writer.Write(value.x); writer.Write(value.y); writer.Write(value.z); }
		public void Write(NetworkInstanceId value) { WritePackedUInt32(value.Value); }
		public void WritePackedUInt32(uint value) { writer.Write7BitEncodedInt((int)value); }

		public void Write(GameObject value)
		{
			NetworkIdentity identity = value == null ? null : value.GetComponent<NetworkIdentity>();
			Write(identity == null ? NetworkInstanceId.Zero : identity.netId);
		}

		public byte[] ToArray() { writer.Flush(); return stream.ToArray(); }
	}

	public class NetworkReader
	{
		private readonly BinaryReader reader;

		public NetworkReader(byte[] buffer) { reader = new BinaryReader(new MemoryStream(buffer), Encoding.UTF8); }

		public short ReadInt16() { return reader.ReadInt16(); }
		public string ReadString() { return reader.ReadString(); }
		public Vector3 ReadVector3() { return new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle()); }
		public uint ReadPackedUInt32() { return (uint)reader.Read7BitEncodedInt(); }
		public NetworkInstanceId ReadNetworkId() { return new NetworkInstanceId(ReadPackedUInt32()); }

		/// <summary>The spawned object with the netId that was written, or null.</summary>
		public GameObject ReadGameObject()
		{
			NetworkIdentity identity = NetworkServer.FindSpawned(ReadNetworkId());
			return identity == null ? null : identity.gameObject;
		}
	}
}
