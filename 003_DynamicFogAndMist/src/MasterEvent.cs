/*
 * Delegate type for void handlers that take a single Int32 argument.
 */
using System;

public delegate void MasterEvent(Int32 par1);
