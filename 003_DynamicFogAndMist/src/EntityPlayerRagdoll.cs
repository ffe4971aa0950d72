using UnityEngine;

/// <summary>
/// Body left behind by a dying zombie; removed after 30 seconds.
/// </summary>
public class EntityPlayerRagdoll : MonoBehaviour
{
	public void StartRagdollWithVelocity(Vector3 par1)
	{
		Rigidbody body = GetComponentInChildren<Rigidbody>();
		if (body != null)
		{
			body.useGravity = true;
			body.velocity = par1;
		}
		Destroy(gameObject, 30f);
	}
}
