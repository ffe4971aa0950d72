/*
 * Shows and hides terrain chunks around the local player and fills their grass layer from
 * per-chunk data. A client scans its surroundings on its first frame, then about every 5 seconds,
 * but only when the player has crossed into another chunk. Two coroutines fill chunksToLoad and
 * chunksToUnload, and isDoneCheckingChunks keeps a new scan from starting until the load scan
 * ends. LowUpdate then loads at most one chunk and unloads at most one per tick, nearest first.
 * Loading a chunk turns on its Layer 1 renderers, activates Layer 2 and starts a ThreadChunkLayer,
 * whose GenData results Update turns into grass objects a few per frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;

public class TerrainManager : NetworkBehaviour {

	/// <summary>
	/// Assigned in Start, so it is null before any instance has started and refers to the last one
	/// started.
	/// </summary>
	public static TerrainManager singleton;

	public GameObject prefabGrass;
	public GameObject prefabGrassTall;

	/**
	 *  How often we check / update chunks
	 * */
	private float updateChunks = 0;

	/// <summary>
	/// The chunk under the player at the last timed check. A rescan runs only when this changes.
	/// </summary>
	private Transform lastChunk;

	/**
	 * Client view distance
	 * */
	public int chunkViewDistance1 = 17;
	
	/**
	 * Contains local cache of chunk objects
	 * */
	private Dictionary<int, Transform> chunksCached = new Dictionary<int, Transform>();
	/**
	 * Caches the chunks we have currently loaded into memory
	 * */
	private List<ChunkCoords> chunkCoordsCached = new List<ChunkCoords>();

	/**
	 * Chunks we previously haven't seen before
	 * */
	private List<ChunkCoords> chunksToLoad = new List<ChunkCoords>();
	
	/**
	 * Chunks we need to unload
	 * */
	private List<ChunkCoords> chunksToUnload = new List<ChunkCoords>();

	/**
	 * Chunk generation
	 * */
	private bool isDoneCheckingChunks = true;

	/// <summary>
	/// Grass placements waiting to be instantiated. SetupChunkLayers fills the queue, and Update
	/// drains createObjectsPerFrame entries per frame.
	/// </summary>
	private Queue<GenData> layerObjectsToCreate = new Queue<GenData>();
	private int createObjectsPerFrame = 2;

	/// <summary>
	/// Background layer readers still running. Update polls each one and drops it once its Update
	/// returns true.
	/// </summary>
	private List<ThreadChunkLayer> chunkLayerLoaders = new List<ThreadChunkLayer>();

	/// <summary>
	/// One-shot flags. A client scans on its first frame with a player, and a server-only instance
	/// shows every chunk on its first frame.
	/// </summary>
	private bool isFirstUpdate = true;
	private bool isFirstServerUpdate = true;

	public TerrainManager(){
	}

	//called when game starts
	public void Start(){
		singleton = this;
		// Load and unload work advances on this 0.05 s timer, about 20 times a second, separate
		// from the frame rate.
		InvokeRepeating ("LowUpdate", 0.0f, 0.05f);
	}

	//called every 0.05f seconds
	public void LowUpdate(){

		if(isClient){
			// On a client the view distance follows the settings value each tick, so a change
			// takes effect at the next scan.
			chunkViewDistance1 = SettingsManager.DISTANCE_CHUNK;
		}

		UpdateCommon ();
	}

	//update per frame
	public void Update(){

		if (isServer && !isClient && isFirstServerUpdate) {
			LoadAllChunksNoGrass ();
			isFirstServerUpdate = false;
		}

		// Counts seconds since the last chunk check. It stops growing at 15, well past the
		// 5-second threshold UpdateClient uses.
		if (updateChunks < 15) {
			updateChunks += Time.deltaTime;
		}
		
		// Walks backwards so that RemoveAt does not skip the next loader.
		for(int i = chunkLayerLoaders.Count - 1; i >= 0; i--){
			if(chunkLayerLoaders[i].Update()){
				chunkLayerLoaders.RemoveAt(i);
			}
		}
		
		if(layerObjectsToCreate.Count > 0){
			DequeueCreateLayerObjects ();
		}

		if (NetworkClient.active || isClient) {
			UpdateClient ();
		}
	}

	/**
	 * Runs every update on receipt / on client side
	 * */
	public void UpdateClient(){

		GameObject player = GameObjectUtil.GetLocalPlayer ();

		if (player != null) {

			// The first frame with a local player scans at once instead of waiting 5 seconds.
			if (isFirstUpdate) {
				UpdateClientView(player.transform.position);
				isFirstUpdate = false;
			}

			// The timer resets even when the player stayed in the same chunk; in that case no scan
			// runs.
			if (updateChunks >= 5) {
				// time to check
				Transform chunk = GetChunkAtPositionForced ((int)player.transform.position.x, (int)player.transform.position.z);
				if (chunk != lastChunk) {
					UpdateClientView (player.transform.position);
					lastChunk = chunk;
				}
				updateChunks = 0;
			}
		}
	}

	/**
	 * Called on all end points
	 * */
	public void UpdateCommon(){
		
		// This local isClient hides the property. It reads the network manager's flag and is false
		// when there is no manager.
		bool isClient = (CDNetworkManager.singleton != null) ? CDNetworkManager.singleton.isClient : false;

		if (base.isClient && base.isServer){
			isClient = true; //if this isn't declared this does not appear to run
		}
		
		// Nothing is loaded or unloaded while a scan coroutine is still rebuilding the lists.
		if (isDoneCheckingChunks && isClient) {
			/**
			 * Chunks we need to load
			 * */
			if (chunksToLoad.Count > 0) {
				// chunksToLoad is sorted farthest first, so walking from the end handles the
				// nearest chunk first. Entries that are already cached or have no chunk under them
				// are dropped and the walk goes on. The first real load ends the call, so at most
				// one chunk loads per tick.
				for (int i = chunksToLoad.Count - 1; i >= 0; i--) {
					ChunkCoords check = chunksToLoad [i];
					if (!chunksCached.ContainsKey (check.GetKey ())) {
						//load this
						Transform chunk = GetChunkAtPositionForced (check.x + 4, check.z + 4);
						// The lookup above casts at the coordinate + 4 on each axis, the middle of
						// an 8-unit chunk.
						if (chunk != null) {
							Transform layer1 = chunk.Find ("Layer 1");
							//let us load the chunk from cache
							foreach (Transform child in layer1) {
								child.GetComponent<MeshRenderer> ().enabled = true;
							}
							LoadChunkLayer2 (chunk);
							// false reads the grass data in the background, and the grass is built
							// later from the queue.
							LoadChunkLayer3 (chunk, false);

							chunkCoordsCached.Add (check);
							// chunkCoordsCached and chunksCached are kept in step and are removed
							// together on unload.
							chunksCached.Add (check.GetKey (), chunk);
							chunksToLoad.RemoveAt (i);
							break;
						}
					}
					chunksToLoad.RemoveAt (i);
				}
			}
			
			/**
			 * Chunks we need to unload
			 * */
			if (chunksToUnload.Count > 0) {
				// At most one chunk unloads per tick. Its entry stays in the list until the next
				// tick, when it is no longer cached and is simply removed.
				for(int i = chunksToUnload.Count - 1; i >= 0; i--){
					ChunkCoords check = chunksToUnload[i];
					if(chunksCached != null && chunksCached.ContainsKey (check.GetKey ())){
						Transform chunk = chunksCached[check.GetKey ()];
						if(chunk != null){
							Transform layer1 = chunk.Find ("Layer 1");
							//let us unload the chunk from cache
							foreach(Transform child in layer1){
								child.GetComponent<MeshRenderer>().enabled = false;
							}
							// Grass objects are destroyed but Layer 2 is only deactivated, so a
							// reload rebuilds the grass and reuses Layer 2.
							ClearChunkLayers (chunk);
							chunkCoordsCached.Remove (check);
							chunksCached.Remove (check.GetKey ());
							break;
						}
					}
					chunksToUnload.RemoveAt (i);
				}
			}
		}
	}

	public void UpdateClientView(Vector3 par1){
		// While a scan is in progress this call does nothing, and both coroutines start together
		// only when the flag is clear.
		if (isDoneCheckingChunks) {
			StartCoroutine (UnloadPotentialChunks(par1));
			StartCoroutine (LoadChunksAroundPoint (par1));
			isDoneCheckingChunks = false;
		}
	}

	/**
	 * Will clear out chunks to load to be
	 * local specific eg Client
	 * */
	public void ClearChunksToLoad(){
		chunksToLoad.Clear ();
	}

	/**
	 * Will remove any cached chunks in view distance + 2
	 * */
	public void ForceUnloadChunks(Vector3 par1){

		Transform chunkStart = GetChunkAtPositionForced ((int)par1.x, (int)par1.z);
		int x1 = (int)chunkStart.GetChild (0).GetChild(0).position.x;
		int z1 = (int)chunkStart.GetChild (0).GetChild(0).position.z;
		
		chunksToUnload.Clear ();
		
		int viewDistance = chunkViewDistance1 + 2;
		// Squared unload radius in world units. With the default view distance of 17, (17 + 2) * 8
		// = 152, and 152 squared is 23104. This leaves a two-chunk band between the load and
		// unload radii.
		int radius1 = viewDistance * (8) * (viewDistance) * (8);

		if (chunkCoordsCached.Count > 0) {
			for (int i = 0; i < chunkCoordsCached.Count; i++) {
				ChunkCoords coords = chunkCoordsCached [i];
				if (coords.GetDistanceSquaredFromPoint(x1, z1) > radius1) {
					//let us unload
					Transform chunk = chunksCached[coords.GetKey ()];
					Transform layer1 = chunk.Find ("Layer 1");
					//let us unload the chunk from cache
					foreach(Transform child in layer1){
						child.GetComponent<MeshRenderer>().enabled = false;
					}
					ClearChunkLayers (chunk);
					chunkCoordsCached.Remove (coords);
					chunksCached.Remove (coords.GetKey ());
					// Steps back because Remove shifted the next entry into index i.
					i--;
				}
			}
		}
	}

	public IEnumerator LoadChunksAroundPoint(Vector3 par1){

		Transform chunkStart = GetChunkAtPositionForced ((int)par1.x, (int)par1.z);
		// With no chunk below the point there is nothing to scan. The scan is marked done a frame
		// later, once UpdateClientView has marked it running, so the next view update starts again.
		if (chunkStart == null) {
			yield return null;
			isDoneCheckingChunks = true;
			yield break;
		}
		// The position of the chunk's first grandchild serves as the chunk's grid coordinate.
		int x1 = (int)chunkStart.GetChild (0).GetChild(0).position.x;
		int z1 = (int)chunkStart.GetChild (0).GetChild(0).position.z;

		List<ChunkCoords> tempChunksToLoad = new List<ChunkCoords>();

		// Scan radius in world units: 17 chunks gives 136.
		int radius1 = chunkViewDistance1 * (8);
		int count = 0;
		// Walks square rings outward. Ring r spans x1 - r to x1 + r - 8, and only its border cells
		// pass the check below. r = 0 is empty, r = 8 gives the 4 chunks around the point and r =
		// 16 the next 12, so a view distance of 17 visits 34 by 34 = 1156 positions.
		for(int r = 0; r <= radius1; r += 8){
			for(int x2 = x1 - r; x2 < x1 + r; x2 = x2 + 8){
				for(int z2 = z1 - r; z2 < z1 + r; z2 = z2 + 8){
					
					if(x2 == x1 - r || x2 == x1 + r - 8 || z2 == z1 - r || z2 == z1 + r - 8){
						
						ChunkCoords coords = new ChunkCoords(x2, z2);
						count++;
						if(!chunksCached.ContainsKey (coords.GetKey ())){
							
							//lets find our closest distance now
							int xDist = x2 - x1;
							int zDist = z2 - z1;
							// Squared world distance, used only for sorting. A chunk 8 left and 8
							// down gets 128.
							coords.distanceFromPlayerSquared = xDist * xDist + zDist * zDist;
							tempChunksToLoad.Add (coords);
						}
						
						// Yields a frame after every 200 positions checked, spreading the scan
						// over several frames.
						if(count >= 200){
							count = 0;
							yield return null;
						}
					}
				}
			}
		}

		yield return null;
		ChunkComparer cc = new ChunkComparer ();
		// ChunkComparer puts the farthest chunks first, which matches the backwards walk in
		// UpdateCommon.
		tempChunksToLoad.Sort(cc);
		yield return null;

		// Any client replaces the list with this scan. A server-only instance appends to it and
		// re-sorts instead.
		if ((isClient && isServer) || isClient) {
			chunksToLoad.Clear();
			chunksToLoad = new List<ChunkCoords>(tempChunksToLoad);
		}
		
		if (!isClient && isServer) {
			chunksToLoad.AddRange(tempChunksToLoad);
			chunksToLoad.Sort (cc);
		}
		
		// Only this coroutine clears the flag, so UnloadPotentialChunks may still be filling
		// chunksToUnload at this point.
		isDoneCheckingChunks = true;
	}

	public IEnumerator UnloadPotentialChunks(Vector3 par1){

		Transform chunkStart = GetChunkAtPositionForced ((int)par1.x, (int)par1.z);
		if (chunkStart == null) {
			yield break;
		}
		int x1 = (int)chunkStart.GetChild (0).GetChild(0).position.x;
		int z1 = (int)chunkStart.GetChild (0).GetChild(0).position.z;

		// The list is cleared and refilled here, so unloads still pending from the previous scan
		// are dropped.
		chunksToUnload.Clear ();

		int viewDistance = chunkViewDistance1 + 2;
		int radius = viewDistance * (8) * (viewDistance) * (8);
		int count = 0;
		if (chunkCoordsCached.Count > 0) {
			for (int i = 0; i < chunkCoordsCached.Count; i++) {
				ChunkCoords coords = chunkCoordsCached [i];
				if (coords.GetDistanceSquaredFromPoint(x1, z1) > radius) {
					chunksToUnload.Add (coords);
				}
				
				count++;
				// Yields a frame after every 600 cached chunks checked.
				if(count >= 600){
					count = 0;
					yield return null;
				}
			}
		}
	}

	public void DequeueCreateLayerObjects(){
		DequeueCreateLayerObjects (createObjectsPerFrame);
	}

	/// <summary>
	/// par1 counts attempts, not objects: a null entry or an entry that is not layer 3 still uses
	/// one of the par1 slots.
	/// </summary>
	public void DequeueCreateLayerObjects(int par1){
		for(int t = 0; t < par1; t++){
			if(layerObjectsToCreate.Count <= 0){
				continue;
			}
			
			GenData gen = layerObjectsToCreate.Dequeue();
			
			if(gen == null){
				continue;
			}
			
			Transform chunk = gen.chunk;
			
			if(gen.layer == 3){
				Transform layer3 = chunk.Find ("Layer 3");
				// Layer 3 is created on first use, so a chunk without it can still receive grass.
				if (layer3 == null) {
					GameObject layer = new GameObject("Layer 3");
					layer.transform.parent = chunk;
					layer3 = layer.transform;
				}
				
				GameObject g = null;
				// Type 0 uses prefabGrass and type 1 prefabGrassTall; any other type creates
				// nothing.
				if(gen.type == 0){
					g = Instantiate(prefabGrass);
				} else if(gen.type == 1){
					g = Instantiate(prefabGrassTall);
				}
				
				if(g != null){
					g.transform.parent = layer3;
					// The position is set after parenting and is taken from the data as world
					// coordinates.
					g.transform.position = new Vector3 (gen.x, gen.y, gen.z);
				}
			}
		}
	}

	public void ClearChunkLayers(Transform par1){
		Transform layer2 = par1.Find ("Layer 2");
		Transform layer3 = par1.Find ("Layer 3");
		if (layer2 != null) {
			layer2.gameObject.SetActive(false);
		}
		if (layer3 != null) {
			foreach (Transform child in layer3)
			{
				// Destroy takes effect at the end of the frame, so destroying children during this
				// loop does not disturb the enumeration.
				GameObject.Destroy(child.gameObject);
			}
		}
	}

	public void LoadChunkLayer2(Transform par1){
		Transform layer2 = par1.Find ("Layer 2");
		if (layer2 != null) {
			layer2.gameObject.SetActive(true);
		}
	}

	public void LoadChunkLayer3(Transform par1, bool par2){
		//off the main thread
		string filePath = Application.streamingAssetsPath + "/World/";

		ThreadChunkLayer thread = new ThreadChunkLayer ();
		thread.inChunk = par1;
		thread.inChunkName = (par1).name;
		thread.inFilePath = filePath;
		thread.inManager = this;
		// true does the whole read on the calling thread, queues the result and builds up to 10
		// objects right away. false hands the reader to Start and lets Update poll it.
		if (par2) {
			thread.PerformTask();
			thread.TaskCompleted();
			DequeueCreateLayerObjects(10);
		} else {
			chunkLayerLoaders.Add (thread);
			thread.Start ();
		}
	}

	public void SetupChunkLayers(Transform par1, List<GenData> par2){
		// A null list queues nothing; ThreadChunkLayer passes null when its file gave no grass.
		if (par2 != null) {
			for (int i = 0; i < par2.Count; i++) {
				layerObjectsToCreate.Enqueue (par2 [i].copy ());
			}
		}
	}

	public Transform GetChunkAtPositionForced(int x, int z){
		// The ray starts at height 60 and goes 70 units down, to -10, and the mask limits hits to
		// the chunk layer.
		Vector3 start = new Vector3 (x, 60, z);
		Ray ray = new Ray (start, Vector3.down);
		
		int layer_mask = LayerMask.GetMask ("Enviorment Chunk");
		RaycastHit hit;
		
		if (Physics.Raycast (ray.origin, ray.direction, out hit, 70f, layer_mask)) {
			if (hit.transform.tag == "Chunk") {
				// Only a hit tagged Chunk counts, and the chunk is that collider's grandparent.
				// Anything else returns null.
				return hit.transform.parent.parent;
			}
		}
		return null;
	}

	public Transform GetChunkAtPositionLite(float x, float z){

		// Snaps to the 8-unit grid with floor, so -3.5 maps to -8 and 13 maps to 8. No raycast is
		// made, so only chunks in chunksCached are found.
		int x1 = Mathf.FloorToInt(x / 8) * 8;
		int z1 = Mathf.FloorToInt(z / 8) * 8;

		if (chunksCached.ContainsKey (ChunkCoords.GetKey (x1, z1))) {
			return chunksCached [ChunkCoords.GetKey (x1, z1)];
		}
		return null;
	}

	public void LoadAllChunksNoGrass(){
		// Each direct child of this object is treated as a chunk with a Layer 1 child.
		foreach (Transform child in this.transform) {

			if(child.gameObject.activeSelf == false){
				child.gameObject.SetActive(true);
			}

			Transform layer1 = child.Find ("Layer 1");
			//let us load the chunk from cache
			foreach(Transform child1 in layer1){
				child1.GetComponent<MeshRenderer>().enabled = true;
			}
			// Only Layers 1 and 2 are shown here, and no grass data is read.
			Transform layer2 = child.Find ("Layer 2");
			if (layer2 != null) {
				//load layer2
				layer2.gameObject.SetActive(true);
			}
		}
	}

	public static TerrainManager Instance()
	{
		// Looks the manager up by tag, separately from singleton, and returns null when no object
		// carries the tag.
		if (GameObject.FindGameObjectWithTag("TerrianManager")!= null) {
			return GameObject.FindGameObjectWithTag ("TerrianManager").GetComponent<TerrainManager> ();
		}
		
		return null;
	}
	
	public class ChunkComparer : IComparer<ChunkCoords>{

		public ChunkComparer(){
		}

		public int Compare(ChunkCoords par1, ChunkCoords par2){
			// Farther chunks sort first, so a distance of 128 comes ahead of 64.
			if(par1.distanceFromPlayerSquared > par2.distanceFromPlayerSquared){
				return -1;
			}
			return 1;
		}
	}
}
