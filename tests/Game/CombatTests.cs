using UnityEngine;
using Xunit;

/// <summary>Guns and melee weapons against zombies.</summary>
[Collection("game")]
public class CombatTests
{
	[Fact]
	public void G20_ShootZombieAndReload()
	{
		EntityPlayer p = Game.NewGame();
		ItemGun g17 = (ItemGun)Item.G17;
		ItemStack gun = PlayerTests.Give(p, g17);
		PlayerTests.Give(p, Item.AMMO_9MM, 5, 20);
		EntityZombie zombie = PlayerTests.Zombie(4f);
		int health = zombie.health;
		LineRenderer tracer = ItemGun.GetObjectHandler(p).animationFolder.transform.GetChild(0).GetComponent<LineRenderer>();
		Game.Do("press Fire1");
		Assert.True(tracer.enabled);
		Game.Do("frames 2");
		Assert.Equal(16, g17.GetAmmoRemaining(gun));
		Assert.Equal(health - 20, zombie.health);
		// The tracer goes off after the flash and shows again on the next shot.
		Game.Do("frames 10");
		Assert.False(tracer.enabled);
		Game.Do("press Fire1");
		Assert.True(tracer.enabled);
		Game.Do("frames 10", "press R", "frames 2");
		Assert.Equal(17, g17.GetAmmoRemaining(gun));
		Assert.Equal(18, p.inventory.CountItem(Item.AMMO_9MM.itemID));
	}

	[Fact]
	public void GunRules_EmptyGunAndReloadAmounts()
	{
		EntityPlayer p = Game.NewGame();
		ItemGun g17 = (ItemGun)Item.G17;
		ItemStack gun = PlayerTests.Give(p, g17);
		gun.itemDamage = g17.ammoMax;
		EntityZombie zombie = PlayerTests.Zombie(4f);
		int health = zombie.health;
		// An empty gun does not fire, and R without ammo does nothing.
		Game.Do("press Fire1", "frames 2", "press R", "frames 2");
		Assert.Equal(health, zombie.health);
		Assert.Equal(0, g17.GetAmmoRemaining(gun));
		// Reload takes what is missing from the stacks in slot order, and nothing when full.
		PlayerTests.Give(p, Item.AMMO_9MM, 5, 3);
		PlayerTests.Give(p, Item.AMMO_9MM, 6, 20);
		g17.OnReload(gun, p);
		Assert.Equal(17, g17.GetAmmoRemaining(gun));
		Assert.Equal(0, p.inventory.GetItemStackInSlot(5).stackSize);
		Assert.Equal(6, p.inventory.GetItemStackInSlot(6).stackSize);
		g17.OnReload(gun, p);
		Assert.Equal(6, p.inventory.CountItem(Item.AMMO_9MM.itemID));
		// A partial reload when the inventory holds less than is missing.
		gun.itemDamage = g17.ammoMax;
		g17.OnReload(gun, p);
		Assert.Equal(6, g17.GetAmmoRemaining(gun));
	}

	[Fact]
	public void AutomaticGunsFireWhileFire1IsHeld()
	{
		EntityPlayer p = Game.NewGame();
		// AK47 is AUTOMATIC (the same value as FULL_AUTOMATIC), G17 SEMI_AUTOMATIC.
		foreach (Item item in new[] { Item.AK47, Item.G17 })
		{
			ItemGun gun = (ItemGun)item;
			ItemStack stack = PlayerTests.Give(p, gun);
			Game.Do("hold Fire1", "wait 0.5", "release Fire1", "frames 2");
			int fired = gun.ammoMax - gun.GetAmmoRemaining(stack);
			Assert.True(gun == Item.G17 ? fired == 1 : fired >= 3, gun.localName + " fired " + fired);
		}
	}

	[Fact]
	public void G21_AimZoomsAndIsCancelled()
	{
		EntityPlayer p = Game.NewGame();
		ItemStack ak = PlayerTests.Give(p, Item.AK47);
		ak.itemDamage = 5;
		PlayerTests.Give(p, Item.AMMO_762MM, 5, 30);
		Camera cam = p.GetClientCamera().GetComponent<Camera>();
		Game.Do("press Fire2", "frames 2");
		Assert.True(p.isAiming);
		Assert.Equal(30f, cam.fieldOfView, 3);
		float yaw = p.GetClientCamera().GetRotationYaw();
		Game.Do("axis Mouse X 10", "axis Mouse X 0");
		Assert.Equal(SettingsManager.MOUSE_SENSITIVITY * 7f, p.GetClientCamera().GetRotationYaw() - yaw, 3);

		Game.Do("press R", "frames 2");
		Assert.False(p.isAiming);
		Assert.Equal(60f, cam.fieldOfView, 3);
		Game.Do("wait 2.5", "press Fire2", "frames 2");
		Assert.True(p.isAiming);
		Game.Do("press Alpha2", "frames 5");
		Assert.False(p.isAiming);
		Assert.Equal(60f, cam.fieldOfView, 3);
	}

	[Fact]
	public void G22_MeleeHitsZombieAndWears()
	{
		EntityPlayer p = Game.NewGame();
		ItemStack crowbar = PlayerTests.Give(p, Item.CROWBAR);
		EntityZombie zombie = PlayerTests.Zombie(2f);
		int health = zombie.health;
		Game.Do("press Fire1", "frames 2");
		Assert.Equal(health - 20, zombie.health);
		Assert.Equal(1, crowbar.itemDamage);
	}

	[Fact]
	public void MeleeRules_ReachOnlyWeaponsAndBreaking()
	{
		EntityPlayer p = Game.NewGame();
		ItemStack crowbar = PlayerTests.Give(p, Item.CROWBAR);
		crowbar.itemDamage = crowbar.itemMaxDamage - 1;
		EntityZombie zombie = PlayerTests.Zombie(3.5f);
		int health = zombie.health;
		// Out of reach (3 units from the eye).
		Game.Do("press Fire1", "frames 2");
		Assert.Equal(health, zombie.health);
		// Within reach a held apple does no harm, the worn out crowbar hits once and breaks.
		zombie.transform.position = SceneMap.spawn + new Vector3(0f, 0f, 2f);
		PlayerTests.Give(p, Item.APPLE, 1);
		Game.Do("press Alpha2", "frames 2", "press Fire1", "frames 2");
		Assert.Equal(health, zombie.health);
		Game.Do("press Alpha1", "frames 2", "press Fire1", "frames 2");
		Assert.Equal(health - 20, zombie.health);
		Assert.Equal(0, crowbar.stackSize);
	}
}
