// Scene 0, the start-up scene: the managers that live through every scene (CDNetworkManager,
// the NetworkManager and the NetworkMasterClient keep their object with DontDestroyOnLoad, and the
// managers below it go along as its children).
using UnityEngine;
using UnityEngine.Networking;

public static class SceneStart
{
	public static void Build()
	{
		GameObject root = Make.Obj("NetworkManager", null);
		root.tag = "NetworkManager";
		NetworkManager networkManager = root.AddComponent<NetworkManager>();
		networkManager.playerPrefab = Prefabs.player;
		CDNetworkManager cdNetworkManager = root.AddComponent<CDNetworkManager>();
		cdNetworkManager.isClient = !GameStart.dedicatedServer;
		root.AddComponent<NetworkMasterClient>();

		GameObject gameManager = Make.Obj("GameManager", root.transform);
		gameManager.tag = "GameManager";
		gameManager.AddComponent<ClientManager>();
		gameManager.AddComponent<CursorManager>();

		GameObject audio = Make.Obj("AudioManager", root.transform);
		audio.tag = "AudioManager";
		audio.AddComponent<NetworkIdentity>();
		AudioManager audioManager = audio.AddComponent<AudioManager>();
		audioManager.audioSourceDefault = Prefabs.audioSourceDefault;
		audioManager.audioSources = Prefabs.audioSourcesMapped;
		audio.AddComponent<AudioNetworkSync>();

		GameObject particles = Make.Obj("ParticleEffectManager", root.transform);
		particles.tag = "ParticleEffectManager";
		particles.AddComponent<NetworkIdentity>();
		particles.AddComponent<ParticleEffectManager>();
	}
}
