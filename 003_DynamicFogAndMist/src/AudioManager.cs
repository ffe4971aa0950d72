/*
 * Plays sounds at world positions and recycles the AudioSource objects used for them. A name found
 * in audioSources gets a fresh instance of that prefab, which is destroyed after playback. Any
 * other name is loaded as a clip from Resources/Sounds; it plays, like a clip passed in directly,
 * on a default source taken from the pool and returned to it afterwards, up to poolSize. When the
 * attached AudioNetworkSync reports server but not client, PlaySound forwards the call to it
 * instead of playing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
	public GameObject audioSourceDefault;

	/// <summary>
	/// Idle default sources. An empty pool just creates a new one, so poolSize caps only how many
	/// idle sources are kept, not how many play at once.
	/// </summary>
	private Queue<AudioSource> pool;
	public int poolSize = 30;

	public GameObject[] audioSources;
	private Dictionary<string, GameObject> audioMapping = new Dictionary<string, GameObject>();

	private AudioNetworkSync networking;

	private void Awake()
	{
		// With no AudioNetworkSync on this object, networking stays null and PlaySound always
		// plays locally.
		networking = GetComponent<AudioNetworkSync> ();
		pool = new Queue<AudioSource>();

		foreach(GameObject g in audioSources){
			// Entries are keyed by the prefab's name, so two entries with the same name make Add
			// throw.
			audioMapping.Add(g.name, g);
		}
	}

	private AudioSource CreateDefaultInstance(){
		GameObject audio = GameObject.Instantiate(audioSourceDefault);
		audio.transform.SetParent(transform);
		audio.transform.position = new Vector3(0f,0f,0f);
		return audio.GetComponent<AudioSource>();
	}

	private AudioSource GetAudioDefaultSource()
	{
		if(pool.Count < 1){
			//return our default
			return CreateDefaultInstance();
		}
		return pool.Dequeue();
	}
	
	private AudioSource GetAudioSource(string par1)
	{
		if(audioMapping.ContainsKey(par1)){
			// Mapped prefabs are instantiated on every call and are never pooled.
			GameObject audio = GameObject.Instantiate(audioMapping[par1]);
			audio.transform.SetParent(transform);
			audio.transform.position = new Vector3(0f,0f,0f);
			return audio.GetComponent<AudioSource>();
		}
		return GetAudioDefaultSource();
	}

	public void PlaySoundAfterDelay(string par1, Vector3 par2, float par3, float par4, float par5){
		StartCoroutine (PlaySoundDelay (par1, par2, par3, par4, par5));
	}

	private IEnumerator PlaySoundDelay(string par1, Vector3 par2, float par3, float par4, float par5){
		// par5 is a delay in seconds. The coroutine belongs to this component and stops with it.
		yield return new WaitForSeconds (par5);
		PlaySound (par1, par2, par3, par4);
	}

	public void PlaySound(string par1, Vector3 par2, float par3, float par4)
	{
		//network sync is here
		if(networking != null){
			// Nothing plays on the server-only side. Clients get the RPC and play the sound
			// through their own PlaySound.
			if (networking.isServer && !networking.isClient) {
				networking.SendSound(par1, par2, par3, par4);
				return;
			}
		}

		// Mapped prefabs keep their own pitch and volume; par3 and par4 apply only to loaded
		// clips.
		if(audioMapping.ContainsKey(par1)){
			AudioSource source = GetAudioSource(par1);
			source.transform.position = par2;
			source.transform.SetParent(this.transform);
			StartCoroutine(PlayAudioSource(source));
		} else {
			string clipPath = "Sounds/" + par1;
			// The clip is loaded from Resources on every call, and a missing clip only prints a
			// message.
			AudioClip clip = Resources.Load(clipPath) as AudioClip;
			if(clip != null){
				AudioSource source = GetAudioDefaultSource();
				source.clip = clip;
				source.pitch = par3;
				source.volume = par4;
				source.transform.position = par2;
				source.transform.SetParent(this.transform);
				StartCoroutine(PlayAudioSource(source, true));
			} else {
				print ("Missing Audio: " + clipPath);
			}
		}
	}

	public void PlaySoundFollowLocalPlayer(string par1){
		// Does nothing for unmapped names or when there is no local player. The position is read
		// once, and the source is parented to the manager.
		if(audioMapping.ContainsKey(par1) && EntityPlayer.localEntityPlayer != null){
			AudioSource source = GetAudioSource(par1);
			source.transform.position = EntityPlayer.localEntityPlayer.transform.position;
			source.transform.SetParent(this.transform);
			StartCoroutine(PlayAudioSource(source));
		}
	}

	public void PlaySoundClip(AudioClip par1, Vector3 par2, float par3, float par4)
	{
		if(par1 != null){
			AudioSource source = GetAudioDefaultSource();
			source.clip = par1;
			source.pitch = par3;
			source.volume = par4;
			source.transform.position = par2;
			source.transform.SetParent(this.transform);
			StartCoroutine(PlayAudioSource(source, true));
		}
	}

	private IEnumerator PlayAudioSource(AudioSource par1, bool par2 = false)
	{
		par1.Play();

		while(par1.isPlaying){
			yield return null;
		}

		// true marks a pooled default source; mapped instances are destroyed instead.
		if (par2) {
			ReturnAudioSource(par1);
		}
		else
		{
			GameObject.Destroy(par1.gameObject);
		}
	}

	private void ReturnAudioSource(AudioSource par1){
		// With poolSize 30, a 31st returned source is destroyed instead of queued.
		if(pool.Count < poolSize){
			pool.Enqueue(par1);
		} else {
			GameObject.Destroy(par1.gameObject);
		}
	}
	
	public static AudioManager GetAudioManager(){
		// Needs an object tagged AudioManager in the scene.
		GameObject game = GameObject.FindGameObjectWithTag("AudioManager");
		return game.GetComponent<AudioManager>();
	}
}
