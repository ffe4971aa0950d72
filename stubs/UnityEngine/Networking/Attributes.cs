// Part of the plain stand-in for the game engine (its networking, in one process): the attributes and
// connection settings that the game's networked classes carry. In one process they are plain markers and data.
using System;

namespace UnityEngine.Networking
{
	[AttributeUsage(AttributeTargets.Method)] public class CommandAttribute : Attribute {}
	[AttributeUsage(AttributeTargets.Method)] public class ClientRpcAttribute : Attribute {}
	[AttributeUsage(AttributeTargets.Method)] public class TargetRpcAttribute : Attribute {}
	[AttributeUsage(AttributeTargets.Field)] public class SyncVarAttribute : Attribute {}

	[AttributeUsage(AttributeTargets.Class)]
	public class NetworkSettingsAttribute : Attribute
	{
		public int channel = 0;
		public float sendInterval = 0.1f;
	}

	public enum ConnectionAcksType { Acks32 = 1, Acks64 = 2, Acks96 = 3, Acks128 = 4 }

	public class ConnectionConfig
	{
		public ConnectionAcksType AcksType { get; set; } = ConnectionAcksType.Acks32;
		public ushort MaxCombinedReliableMessageCount { get; set; } = 10;
		public ushort MaxCombinedReliableMessageSize { get; set; } = 100;
	}
}
