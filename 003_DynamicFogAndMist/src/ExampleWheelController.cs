using UnityEngine;

/// <summary>
/// Simple script showing how the per-object motion vectors can be used to add extra blur to objects that move fast.
/// In this case this script is used to drive a steering wheel's rotation in response to player input.
/// </summary>

public class ExampleWheelController : MonoBehaviour
{
	public float acceleration;
	public Renderer motionVectorRenderer;

	Rigidbody mRigidbody;

	static class Uniforms
	{
		internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
	}

	void Start ()
	{
		mRigidbody = GetComponent<Rigidbody>();
		// Raised so the wheel can spin well past the point where the blur amount saturates.
		mRigidbody.maxAngularVelocity = 100f;
	}

	void Update ()
	{
		if (Input.GetKey(KeyCode.UpArrow))
		{
			mRigidbody.AddRelativeTorque(new Vector3(-1f * acceleration, 0, 0), ForceMode.Acceleration);
		}
		else if (Input.GetKey(KeyCode.DownArrow))
		{
			mRigidbody.AddRelativeTorque(new Vector3(1f * acceleration, 0, 0), ForceMode.Acceleration);
		}

		// Angular velocity is sign-flipped and divided by 100, so the blur clamp of ±0.25 is
		// reached at 25 rad/s.
		float val = -mRigidbody.angularVelocity.x / 100f;

		if (motionVectorRenderer)
		{
			motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(val, -0.25f, 0.25f));
		}
	}
}
