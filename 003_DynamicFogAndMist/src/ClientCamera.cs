/*
 * Drives the local player's camera. FixedUpdate records an eye point above the player. LateUpdate
 * turns mouse movement plus fading recoil kicks into pitch and yaw, then places the camera at a
 * smoothed copy of that eye point: at it in first person, behind it in third person. Update keeps
 * the fog distance and post-processing state in step with the settings values and reapplies them
 * only when those values change. Other code reads the angles through the getters and adds kicks
 * through ApplyCameraJolt.
 */
using UnityEngine;

public class ClientCamera : MonoBehaviour 
{
	private PlayerPerspective perspective;
	private PlayerPerspective lastPersp;
	private static bool DEBUG_THIRDPERSON = false;

	private float MINMAX_ANGLE_Y = 70f;

	private float SCROLL_DIST_MAX = 6f;
	private float SCROLL_DIST_MIN = 2f;
	private float camDistance;

	private float currentX = 0;
	private float currentY = 0;

	private float lastRotX;
	private float lastRotY;

	private float adjustY;
	private float adjustX;

	private Vector3 lastFixedPosition;
	private Vector3 thePosition;

	private int lastChunkDistance = -1;

	private float maxFog = 0.14f;

	private int lastQualitySetting = -1;

	public void Start()
	{
		camDistance = ((SCROLL_DIST_MIN + SCROLL_DIST_MAX) / 2);
	}

	public void FixedUpdate()
	{
		GameObject player = GameObjectUtil.GetLocalPlayer();
		
		if (player != null)
		{
			// The crouch and prone checks apply only in first person. Prone is tested last, so it
			// wins when both flags are set, giving 0.5 instead of 1.0.
			float height = IsFirstPerson() ? 1.2f : 1.8f;

			if (player.GetComponent<EntityPlayer>().isCrouching && IsFirstPerson())
			{
				height = 1.0f;
			}

			if (player.GetComponent<EntityPlayer>().isProne && IsFirstPerson())
			{
				height = 0.5f;
			}
			
			lastFixedPosition = player.transform.position + new Vector3(0, height, 0);
		}
	}

	public void Update()
	{
		if (Input.GetKeyDown(KeyCode.Alpha6) && DEBUG_THIRDPERSON)
		{
			if (perspective == PlayerPerspective.FIRST_PERSON)
			{
				perspective = PlayerPerspective.THIRD_PERSON;	
			}
			else
			{
				perspective = PlayerPerspective.FIRST_PERSON;
			}

			UpdatePlayerModel();

		}
	
		if (lastChunkDistance != SettingsManager.DISTANCE_CHUNK)
		{
			DynamicFogAndMist.DynamicFog fog = this.GetComponent<DynamicFogAndMist.DynamicFog>();
			// Fog grows linearly with chunk distance: 20 chunks gives 20 * 0.14 / 20 = 0.14, and
			// 10 chunks gives 0.07.
			fog.distance = SettingsManager.DISTANCE_CHUNK * maxFog / 20;
			lastChunkDistance = SettingsManager.DISTANCE_CHUNK;
			fog.UpdateMaterialProperties();
		}

		if (lastQualitySetting != SettingsManager.TEMP_QUALITY)
		{
			this.GetComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>().enabled = (SettingsManager.TEMP_QUALITY >= 3);
			lastQualitySetting = SettingsManager.TEMP_QUALITY;
		}

		// This runs after the quality check in the same frame, so the post-processing toggle sets
		// the final enabled state.
		if (this.GetComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>().enabled != SettingsManager.TOGGLE_POSTPROCESSING)
		{
			this.GetComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>().enabled = SettingsManager.TOGGLE_POSTPROCESSING;
		}
	}

	public void LateUpdate()
	{
		if (GameObjectUtil.GetLocalPlayer() == null)
		{
			return;	
		}

		if (!GUIManager.Instance().IsGUIOpen())
		{
			EntityPlayer localPlayer = EntityPlayer.localEntityPlayer;

			float sens = SettingsManager.MOUSE_SENSITIVITY;

			if (localPlayer != null)
			{
				// Aiming cuts sensitivity to 70%, and a scope in attachment slot 3 cuts it further
				// to 45%.
				if (localPlayer.isAiming)
				{
					sens = (SettingsManager.MOUSE_SENSITIVITY * 0.70f);
					ItemAttachment theScope = ItemGun.GetAttachment(localPlayer.inventory.GetHeldItemStack(), 3);
					if (theScope != null && theScope.itemID == Item.ATTACHMENT_SCOPE.itemID)
					{
						sens = (SettingsManager.MOUSE_SENSITIVITY * 0.45f);
					}
				}
			}

			currentX += Input.GetAxis("Mouse X") * sens;
			currentY += Input.GetAxis("Mouse Y") * sens;

			float rot = 0.35f;
		
			// Kick from ApplyCameraJolt is eased in at 35% per frame and added to the view.
			lastRotY = Mathf.Lerp(lastRotY, adjustY, rot);
			lastRotX = Mathf.Lerp(lastRotX, adjustX, rot);

			currentY += lastRotY;
			currentX += lastRotX;

			// Pitch is clamped to plus or minus 70 degrees, while yaw has no bound.
			currentY = Mathf.Clamp(currentY, -MINMAX_ANGLE_Y, MINMAX_ANGLE_Y);	

			if (adjustY > 0) 
			{
				// A positive vertical kick shrinks to 60% each frame, e.g. 1.0, 0.6, 0.36, and
				// snaps to zero below 0.01.
				adjustY = adjustY * 0.6f;	
				
				if (adjustY < 0.01f)
				{
					adjustY = 0f;
				}
			}

			if (adjustX != 0)
			{
				// A horizontal kick of either sign shrinks to 20% each frame.
				adjustX *= 0.2f;
				
				if (Mathf.Abs(adjustX) < 0.01f)
				{
					adjustX = 0;
				}
			}
		}
	
		// Pitch is negated because a positive Euler X rotation tilts a Unity camera down, while
		// positive mouse Y should look up.
		Vector3 rotation = new Vector3(-currentY, currentX, 0);
		Quaternion camRotation = Quaternion.Euler(rotation);

		// Moves 45% of the way toward the fixed-step eye point each frame, which smooths the gap
		// between physics and render rates. This runs even while a GUI is open.
		thePosition = Vector3.Lerp(thePosition, lastFixedPosition, 0.45f);
	
		if (perspective == PlayerPerspective.FIRST_PERSON)
		{
			this.transform.position = thePosition;
			this.transform.rotation = camRotation;	
		}
		else if (perspective == PlayerPerspective.THIRD_PERSON)
		{
			if (Input.GetAxis("Mouse ScrollWheel") != 0)
			{
				// Scrolling up brings the camera closer. The distance stays between 2 and 6 units
				// and starts at 4, set in Start.
				camDistance = Mathf.Clamp(camDistance + (-Input.GetAxis("Mouse ScrollWheel")) * 2.0f, SCROLL_DIST_MIN, SCROLL_DIST_MAX);
			}
			
			// Places the camera camDistance units behind the eye point along the view rotation,
			// then aims it back at that point.
			this.transform.position = thePosition + camRotation * new Vector3(0, 0, -camDistance);
			this.transform.LookAt(thePosition);
		}	
	}

	public void UpdatePlayerModel()
	{
		// Swaps the body model and first-person rig only when the perspective has changed. It
		// needs a local player with the children "Model" and "Client/First Person".
		if (lastPersp != perspective)
		{
			GameObject player = GameObjectUtil.GetLocalPlayer();

			Transform model = player.transform.Find("Model");
			model.gameObject.SetActive(perspective == PlayerPerspective.THIRD_PERSON);
			
			Transform firstPerson = player.transform.Find("Client").Find("First Person");
			firstPerson.gameObject.SetActive(perspective == PlayerPerspective.FIRST_PERSON);
			
			lastPersp = perspective;
		}
	}

	public float GetRotationPitch()
	{
		return currentY;	
	}

	public float GetRotationYaw()
	{
		return currentX;
	}

	public void ApplyCameraJolt(float par1, float par2)
	{
		adjustX += par1;
		adjustY += par2;
	}

	public bool IsFirstPerson()
	{
		return perspective == PlayerPerspective.FIRST_PERSON;
	}

	public static ClientCamera Instance()
	{
		// Looks up the tagged camera on every call and returns null when none exists.
		GameObject go = GameObject.FindGameObjectWithTag("PlayerCamera");
		if (go != null)
		{
			return go.GetComponent<ClientCamera>();
		}
		else
		{
			return null;
		}
	}
}
