// The layers the game names, and blank placeholders (missing art) for every sound and effect the
// game loads from Resources by path.
using System.Collections.Generic;
using UnityEngine;

public static class Assets
{
	/// <summary>The layers the scripts name.</summary>
	public static void RegisterLayers()
	{
		// Layer 4, which ItemReturnable also uses by number for water.
		EngineHost.RegisterLayer(4, "Water");
		EngineHost.RegisterLayer(8, "Player");
		EngineHost.RegisterLayer(9, "Enviorment");
		EngineHost.RegisterLayer(10, "Enviorment Chunk");
		EngineHost.RegisterLayer(11, "Ground Item");
		// Layer 13, which the code also uses by number for first person attachments.
		EngineHost.RegisterLayer(13, "FP Arm");
	}

	/// <summary>Sounds ("Sounds/...", AudioManager.PlaySound) and effects ("ParticleEffects/...").</summary>
	public static void RegisterPlaceholders()
	{
		List<string> sounds = new List<string> { "Misc/doop", "Zombie/groan", "Consume/consume_drink1", "Consume/bandage", "Consume/action_fill", "Consume/break1" };
		for (int i = 1; i <= 4; i++)
		{
			sounds.Add("Impacts/dirt" + i);
			sounds.Add("Footsteps/footstep_walk_gravel" + i);
			sounds.Add("Consume/consume_food" + i);
		}
		for (int i = 1; i <= 3; i++)
		{
			sounds.Add("Impacts/flesh" + i);
		}
		// GunEventsHandler plays "<audioFolder> Fired" and, with a suppressor, "<audioFolder> Fired SD".
		foreach (Item item in Item.itemsList)
		{
			if (item is ItemGun)
			{
				sounds.Add(Prefabs.GunAudioFolder(item) + " Fired");
				sounds.Add(Prefabs.GunAudioFolder(item) + " Fired SD");
			}
		}
		foreach (string sound in sounds)
		{
			EngineHost.RegisterAsset("Sounds/" + sound, Make.Clip(sound));
		}

		string[] effects = { "Impact Flesh", "Impact Water Ring", "Impact Bullethole", "Impact Stone", "Impact Grass", "Impact Sand" };
		foreach (string effect in effects)
		{
			EngineHost.BuildPrefab("ParticleEffects/" + effect, go => go.AddComponent<ParticleSystem>());
		}
	}
}
