using UnityEngine;

/// <summary>
/// Keeps a followed effect at its target's world position plus offset; it stays where it is once
/// the target is gone.
/// </summary>
public class ParticleFollow : MonoBehaviour {

	public Transform target;
	public Vector3 offset;

	void LateUpdate () {
		if(target == null){
			return;
		}
		transform.position = target.position + offset;
	}
}
