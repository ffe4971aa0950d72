/// <summary>
/// Delegate type for void handlers that take one MasterMsgTypes.Room value.
/// </summary>
public delegate void MasterHostRefresh(MasterMsgTypes.Room par1);
