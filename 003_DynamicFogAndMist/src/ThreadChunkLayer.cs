/*
 * Reads one chunk's grass placements from a JSON file and hands them to TerrainManager.
 * PerformTask fills outGenerate from the file; TaskCompleted then passes the list to
 * SetupChunkLayers, which queues it for building.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SimpleJSON;

public class ThreadChunkLayer : ThreadTaskIngame {

	public TerrainManager inManager;
	public Transform inChunk;
	public string inChunkName;
	public string inFilePath;

	public List<GenData> outGenerate = new List<GenData>();

	public ThreadChunkLayer(){
	}

	public override void PerformTask(){
		string[] nameParts = inChunkName.Split('-');
		int chunkX = int.Parse(nameParts[0]);
		int chunkZ = int.Parse(nameParts[1]);
		// The chunk name is split on '-' into two integers that form the file name inside
		// inFilePath. If that file is absent, outGenerate stays empty.
		string filePath = inFilePath + chunkX + "-" + chunkZ + "_layerData.txt";

		if (File.Exists(filePath)) {
			using (FileStream stream = File.Open(filePath, FileMode.Open)) {
				JSONObject data = (JSONObject)JSONNode.LoadFromStream(stream);

				if (data.ContainsKey("layer3")) {
					JSONObject layer3 = (JSONObject)data["layer3"];
					int groundCount = layer3["groundCount"].AsInt;
					// Entries are read from the keys grass0 to grass(groundCount - 1) of layer3.
					for (int i = 0; i < groundCount; i++) {
						JSONObject grass = (JSONObject)layer3["grass" + i];
						string type = grass["type"];
						int layer = 3;
						int grassType = 0;
						if (type.Contains("Tall")) {
							grassType = 1;
						}
						// A type containing Bush is skipped even if it also contains Tall.
						if (type.Contains("Bush")) {
							continue;
						}
						outGenerate.Add(new GenData(inChunk, grassType, grass["x"].AsFloat, grass["y"].AsFloat, grass["z"].AsFloat, 0f, layer));
					}
				}
			}
		}
	}

	public override void TaskCompleted(){
		// An empty result is passed on as null, so nothing is queued.
		if (outGenerate.Count > 0) {
			inManager.SetupChunkLayers(inChunk, outGenerate);
		} else {
			inManager.SetupChunkLayers(inChunk, null);
		}
	}
}
