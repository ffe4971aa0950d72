/*
 * Delegate type for handlers that take one Int32 and return nothing.
 */
using System;

public delegate void MasterConnectedEvent(Int32 par1);
