/*
 * Pairs a master-server room with its measured ping, -1 until set, and strips the "::ffff:"
 * IPv4-mapped prefix from the room's addresses.
 */
using System;
using UnityEngine;

public class HostDataWrap
{
    public MasterMsgTypes.Room roomData;
    public int pingInMS = -1;



    public HostDataWrap(MasterMsgTypes.Room par1)
    {
        roomData = par1;
    }

    public string GetIPCleanedUp()
    {
        return roomData.hostIp.Replace("::ffff:", string.Empty);
    }

    public string GetConnectionIPCleanedUp()
    {
        return roomData.connectionIp.Replace("::ffff:", string.Empty);
    }
}
