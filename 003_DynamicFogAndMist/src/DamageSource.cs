/*
 * Describes a kind of damage with a type string, an armor flag, a bleeding flag and a
 * death-message suffix. The shared static instances are built by chaining setters, because each
 * setter returns the same object it changed. GetDeathMessage puts the player's USERNAME in front
 * of the suffix, and the subclasses override it.
 */
using UnityEngine;

public class DamageSource
{
	/// <summary>
	/// Generic never sets a message, so its death message is just the username followed by a space.
	/// </summary>
	public static DamageSource generic = new DamageSource("generic");

	public static DamageSource fall = new DamageSource("fall").SetMessage("fell to their death.");

	public static DamageSource thirst = new DamageSource("thirst").SetBypassArmor().SetBypassBleeding()
		.SetMessage("died from dehydration.");

	public static DamageSource starve = new DamageSource("starve").SetBypassArmor().SetBypassBleeding()
		.SetMessage("died from starvation.");

	public static DamageSource bleeding = new DamageSource("bleeding").SetBypassArmor().SetMessage("bled out.");

	public static DamageSource drowning = new DamageSource("drowning").SetBypassArmor().SetBypassBleeding()
		.SetMessage("drowned.");

	public static DamageSource burn = new DamageSource("burn").SetBypassArmor().SetBypassBleeding()
		.SetMessage("burnt to death.");

	public string type;

	public bool bypassArmor;

	public bool bypassCauseBleeding;

	public string deathMessage = string.Empty;

	public DamageSource(string par1)
	{
		type = par1;
	}

	/// <summary>
	/// This changes the instance in place and returns it, so calling it on a shared static instance
	/// changes that instance for every user.
	/// </summary>
	public DamageSource SetBypassArmor()
	{
		bypassArmor = true;
		return this;
	}

	public DamageSource SetBypassBleeding()
	{
		bypassCauseBleeding = true;
		return this;
	}

	public DamageSource SetMessage(string par1)
	{
		deathMessage = par1;
		return this;
	}

	/// <summary>
	/// Joins with one space, so a USERNAME of "P1" with the fall source gives "P1 fell to their
	/// death."
	/// </summary>
	public virtual string GetDeathMessage(EntityPlayer par1)
	{
		return par1.USERNAME + " " + deathMessage;
	}
}
