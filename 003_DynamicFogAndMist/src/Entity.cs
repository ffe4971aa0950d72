using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Base of the networked living things. The server owns damage, position and fire; clients follow
/// the synced position and rotation.
/// </summary>
public class Entity : NetworkBehaviour, IEntity
{
	[SyncVar]
	public bool isDead;
	[SyncVar]
	public bool isInvulnerable;
	[SyncVar]
	public bool isOnFire;
	[SyncVar]
	public Vector3 realPosition;
	[SyncVar]
	public Vector3 realVelocity;
	[SyncVar]
	public Quaternion realRotation;

	private Rigidbody body;
	private float tickFire;

	/// <summary>
	/// Looked up on first use, because subclasses such as EntityZombie declare their own Start.
	/// </summary>
	public Rigidbody rigBody
	{
		get
		{
			if (body == null)
			{
				body = GetComponent<Rigidbody>();
			}
			return body;
		}
	}

	public virtual bool AttackEntityFrom(DamageSource par1, int par2)
	{
		return false;
	}

	public virtual Quaternion GetRotation()
	{
		return transform.rotation;
	}

	public virtual void SetRotation(Quaternion par1)
	{
		transform.rotation = par1;
	}

	/// <summary>
	/// The server keeps realPosition current; a client eases toward it, ahead by realVelocity.
	/// </summary>
	public void UpdateNetworkedPosition()
	{
		if (isServer)
		{
			realPosition = transform.position;
		}
		else
		{
			transform.position = Vector3.Lerp(transform.position, realPosition + realVelocity * Time.deltaTime, 0.25f);
		}
	}

	public void UpdateNetworkRotation()
	{
		if (isServer)
		{
			realRotation = GetRotation();
		}
		else
		{
			SetRotation(Quaternion.Slerp(GetRotation(), realRotation, 0.25f));
		}
	}

	/// <summary>
	/// A burning entity takes 5 burn damage each second on the server until it reaches water.
	/// </summary>
	public void UpdateFireChances()
	{
		if (isServer && isOnFire)
		{
			tickFire += Time.deltaTime;
			if (tickFire >= 1f)
			{
				tickFire = 0;
				AttackEntityFrom(DamageSource.burn, 5);
				isOnFire = !IsInWater();
			}
		}
	}

	public bool IsInWater()
	{
		return IsPointInWater(0.1f);
	}

	/// <summary>
	/// True when the point par1 above the feet lies inside a collider on the "Water" layer.
	/// </summary>
	public bool IsPointInWater(float par1)
	{
		return Physics.OverlapSphere(transform.position + new Vector3(0, par1, 0), 0.05f, LayerMask.GetMask("Water")).Length > 0;
	}

	/// <summary>
	/// Safe to call again while the destroy is pending.
	/// </summary>
	public void DestroyEntity()
	{
		Destroy(gameObject);
	}
}
