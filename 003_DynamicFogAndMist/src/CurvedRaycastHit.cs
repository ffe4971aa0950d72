/*
 * Holds the result of one curved ray hit. The constructor takes the origin, hit point, object and
 * distance, with the travel direction last.
 */
using UnityEngine;

public class CurvedRaycastHit {

	public Vector3 vecOrigin;
	public Vector3 vecHit;
	public Vector3 vecDirectionTraveling;
	public Transform objectHit;
	public float distanceTraveled;

	public CurvedRaycastHit(Vector3 par1, Vector3 par2, Transform par3, float par4, Vector3 par5){
		vecOrigin = par1;
		vecHit = par2;
		objectHit = par3;
		distanceTraveled = par4;
		vecDirectionTraveling = par5;
	}
}
