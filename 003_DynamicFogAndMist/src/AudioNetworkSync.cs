using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Sends on channel 1.
/// </summary>
[NetworkSettings (channel = 1, sendInterval = 0.05f)]
public class AudioNetworkSync : NetworkBehaviour {

	private AudioManager audioMan;

	private void Start () {
		audioMan = GetComponent<AudioManager> ();
	}

	/**
	 * Network Function Call
	 * */
	public void SendSound(string par1, Vector3 par2, float par3, float par4){
		//was called server side
		if (isServer && !isClient) {
			// Calling the ClientRpc below on the server makes RpcPlaySound run on every client.
			RpcPlaySound (par1, par2, par3, par4);
		}
	}

	[ClientRpc]
	private void RpcPlaySound(string par1, Vector3 par2, float par3, float par4) {
		// A client that has not run Start yet has no AudioManager, so the sound is dropped.
		if (audioMan != null) {
			audioMan.PlaySound (par1, par2, par3, par4);
		}
	}
}
