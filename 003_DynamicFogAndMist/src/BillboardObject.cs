/*
 * Turns the object each frame toward the ClientCamera's camera, then adds adjustYRotation degrees
 * about its own Y axis.
 */
using UnityEngine;

public class BillboardObject : MonoBehaviour {

	private Camera cameraLookingAt;
	public float adjustYRotation;
	
	void Update () {
		if(cameraLookingAt == null){
			if(ClientCamera.Instance() != null){
				cameraLookingAt = ClientCamera.Instance ().GetComponent<Camera>();
			}
			return;
		}
		transform.LookAt (cameraLookingAt.transform.position);
		transform.Rotate(0, adjustYRotation, 0);
	}
}
