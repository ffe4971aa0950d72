using UnityEngine;

/// <summary>
/// One object to create in a chunk layer: its prefab type (0 grass, 1 tall grass for layer 3) and
/// world position.
/// </summary>
public class GenData {

	public Transform chunk;
	public int type;
	public float x;
	public float y;
	public float z;
	public float rotation;
	public int layer;

	public GenData(Transform par1, int par2, float par3, float par4, float par5, float par6, int par7){
		chunk = par1;
		type = par2;
		x = par3;
		y = par4;
		z = par5;
		rotation = par6;
		layer = par7;
	}

	public GenData copy(){
		return new GenData(chunk, type, x, y, z, rotation, layer);
	}
}
