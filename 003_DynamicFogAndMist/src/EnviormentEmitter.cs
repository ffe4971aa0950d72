/*
 * Plays random wind and bird clips near a listener at randomized intervals while the ambience
 * setting is on. Update finds the local player as the listener if needed and advances two
 * independent timers. When a timer passes its current delay, a random clip from that set plays
 * through InvokeSound, which offsets the listener position and passes the clip to a cached audio
 * manager.
 */
using UnityEngine;

public class EnviormentEmitter : MonoBehaviour {

	public Transform targetListener;

	public AudioClip[] soundsWind;
	
	private float tickBirds = 0f;
	public AudioClip[] soundsBirds;


	private AudioManager audioManager;

	public bool localPlayer = true;
	public float randomSoundPos = 2;
	
	[Space(10)]
	public float delayWind = 10f;
	/// <summary>
	/// Starting at 1000 makes the first wind clip play on the first frame a listener exists, while
	/// birds wait the initial 20 seconds.
	/// </summary>
	private float tickWind = 1000f;
	// Ticked delay for randomizing delay
	private float tickDelayWind = 10f;
	public float delayBirds = 20f;
	private float tickDelayBirds = 20f;
	
	public void Update() {

		bool ambience = SettingsManager.theSettings["toggleAmbience"].AsBool;
		if (!ambience) {
			return;
		}

		if (targetListener == null) {
			// player
			if (localPlayer) {
				GameObject pObj = GameObjectUtil.GetLocalPlayer();
				if (pObj != null) {
					targetListener = pObj.transform;
				}
			}
			return;
				}
		
		tickWind += Time.deltaTime;
		tickBirds += Time.deltaTime;
		
		if (tickWind >= tickDelayWind) {
			AudioClip chosenToPlay = soundsWind[Random.Range(0, soundsWind.Length)];
			InvokeSound(chosenToPlay, randomSoundPos);
			
			// With delayWind 10, the next wait is drawn between 5 and 10 seconds.
			tickDelayWind = Random.Range(delayWind/2f, delayWind);
			tickWind = 0;
		}
		

		if (tickBirds >= tickDelayBirds) {
			AudioClip chosenToPlay = soundsBirds[Random.Range(0, soundsBirds.Length)];
			InvokeSound(chosenToPlay, randomSoundPos);
			
			tickDelayBirds = Random.Range(delayBirds/2f, delayBirds);
			tickBirds = 0;
		}
	}

	private void InvokeSound(AudioClip par1, float par2) {
		// sets position and add random
		Vector3 pos = new Vector3(targetListener.position.x, targetListener.position.y, targetListener.position.z);

		if (par2 != 0) {
			// random
			pos += new Vector3(Random.Range(-par2,par2), Random.Range(0,par2), Random.Range(-par2,par2));
		}

		if (audioManager != null) {
			audioManager.PlaySoundClip(par1, pos, 1,1);
		} else {
			// The manager is looked up once and cached for later calls.
			audioManager = GameObject.FindGameObjectWithTag("AudioManager").GetComponent<AudioManager>();
			audioManager.PlaySoundClip(par1, pos, 1,1);
		}

	}
	
}
