using System.Collections;
using System.IO;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The player. The owning client turns input into movement, stance, aiming, clicks and windows;
/// the server owns health, hunger, thirst, the status flags and what the held item does.
/// </summary>
public class EntityPlayer : Entity
{
	public static EntityPlayer localEntityPlayer;

	[SyncVar]
	public string USERNAME;
	[SyncVar]
	public int health = 100;
	[SyncVar]
	public bool isCrouching;
	[SyncVar]
	public bool isProne;
	[SyncVar]
	public bool isBleeding;
	[SyncVar]
	public bool hasBrokenLeg;
	[SyncVar]
	public bool isInfected;
	[SyncVar]
	public float tickAdrenaline;
	[SyncVar]
	private bool walking;
	[SyncVar]
	private bool sprinting;

	[HideInInspector]
	public bool isAiming;
	[HideInInspector]
	public bool isConsuming;

	[HideInInspector]
	public InventoryPlayer inventory;
	[HideInInspector]
	public InventoryPlayerArmor inventoryArmor;
	[HideInInspector]
	public ContainerInventory containerInventory;

	public float speedWalk = 3.5f;
	public float speedSprint = 6f;

	private FoodLevels foodLevels = new FoodLevels();
	private WaterLevels waterLevels = new WaterLevels();
	private Animator animator;
	private float gunSpread;
	private float tickBleed;
	private Vector3 spawnPosition;
	private bool deathMenuShown;

	public void Awake()
	{
		inventory = GetComponent<InventoryPlayer>();
		inventoryArmor = GetComponent<InventoryPlayerArmor>();
		containerInventory = GetComponent<ContainerInventory>();
		animator = GetComponent<Animator>();
	}

	public void Start()
	{
		spawnPosition = transform.position;

		if (isLocalPlayer)
		{
			localEntityPlayer = this;
			CmdSetUsername(ClientManager.GetUsername());
		}

		// A client that joins gets the other players' visible slots and the open doors.
		if (isServer && !isLocalPlayer)
		{
			GameObjectUtil.SendRequiredPlayersSlotsTo(GetComponent<NetworkIdentity>());
			if (BuildingManager.singleton != null)
			{
				BuildingManager.singleton.SendDoorStatesToConnection(connectionToClient);
			}
		}

		// 20 calls a second, the rate FoodLevels and WaterLevels count on.
		InvokeRepeating("LowUpdate", 0, 0.05f);
	}

	public void OnDestroy()
	{
		if (localEntityPlayer == this)
		{
			localEntityPlayer = null;
		}
	}

	public void Update()
	{
		if (isLocalPlayer)
		{
			UpdateInput();
		}
	}

	public void LowUpdate()
	{
		inventory.LowUpdate();
		containerInventory.LowUpdate();

		if (isServer && !isDead)
		{
			foodLevels.OnUpdate(this);
			waterLevels.OnUpdate(this);

			tickAdrenaline = Mathf.Max(0, tickAdrenaline - 0.05f);

			// Bleeding costs 2 health every 5 seconds.
			tickBleed += 0.05f;
			if (tickBleed >= 5f)
			{
				tickBleed = 0;
				if (isBleeding)
				{
					AttackEntityFrom(DamageSource.bleeding, 2);
				}
			}
		}
	}

	/// <summary>
	/// Local player only. While a window is open the player stands still and clicks go to the window.
	/// </summary>
	private void UpdateInput()
	{
		GUIManager gui = GUIManager.Instance();

		if (isDead)
		{
			if (!deathMenuShown)
			{
				deathMenuShown = true;
				gui.OpenGUI("death");
			}
			return;
		}
		deathMenuShown = false;

		if (Input.GetButtonDown("Pause"))
		{
			gui.OpenGUI(gui.IsGUIOpen() ? null : "pause");
		}
		else if (Input.GetButtonDown("Inventory"))
		{
			gui.OpenGUI(gui.IsGUIOpen() ? null : "inventory");
		}

		ClientCamera cam = GetClientCamera();
		Transform eye = cam != null ? cam.transform : transform;
		ItemStack stack = inventory.GetHeldItemStack();
		ItemGun gun = stack != null ? stack.GetItem() as ItemGun : null;
		bool moving = false;
		bool sprint = false;
		bool crouch = isCrouching;
		bool prone = isProne;

		if (gun == null)
		{
			isAiming = false;
		}

		if (!gui.IsGUIOpen())
		{
			if (Input.GetButtonDown("Crouch"))
			{
				crouch = !crouch;
				prone = false;
			}
			if (Input.GetButtonDown("Prone"))
			{
				prone = !prone;
				crouch = false;
			}

			Vector3 move = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
			moving = move != Vector3.zero;
			sprint = moving && Input.GetButton("Sprint") && !crouch && !prone && !hasBrokenLeg && !isAiming;

			// Crouch 50%, prone 25%, broken leg 60%, adrenaline +10%.
			float speed = sprint ? speedSprint : speedWalk;
			speed *= prone ? 0.25f : (crouch ? 0.5f : 1f);
			speed *= (hasBrokenLeg ? 0.6f : 1f) * (tickAdrenaline > 0 ? 1.1f : 1f) * (isAiming ? gun.movementPenaltyAiming : 1f);

			if (cam != null)
			{
				transform.rotation = Quaternion.Euler(0, cam.GetRotationYaw(), 0);
			}
			// The height is left as the scene put the player; a step with no terrain chunk below it,
			// past the world's edge, is not taken.
			Vector3 step = transform.position + transform.rotation * move.normalized * speed * Time.deltaTime;
			if (moving && Physics.Raycast(step + Vector3.up, Vector3.down, 2f, LayerMask.GetMask("Enviorment Chunk")))
			{
				transform.position = step;
			}

			if (gun != null)
			{
				AdjustGunSpread(moving ? gun.spreadIncreaseMovement : gun.spreadDecrease, gun.spreadMax, gun.spreadMin);

				if (Input.GetButtonDown("Fire2"))
				{
					isAiming = !isAiming;
				}
			}

			if (Input.GetButtonDown("Fire1"))
			{
				CmdLeftClick(eye.position, eye.forward);
			}
			if (Input.GetButtonDown("Fire2"))
			{
				CmdRightClick(eye.position, eye.forward);
			}
		}

		if (cam != null && cam.GetComponent<Camera>() != null)
		{
			cam.GetComponent<Camera>().fieldOfView = isAiming ? 60f / gun.GetZoomLevel(stack) : 60f;
		}

		if (moving != walking || sprint != sprinting || crouch != isCrouching || prone != isProne)
		{
			CmdSetMovement(moving, sprint, crouch, prone);
		}
	}

	[Command]
	public void CmdSetUsername(string par1)
	{
		USERNAME = par1;
		LoadPlayerData();
	}

	[Command]
	public void CmdSetMovement(bool par1, bool par2, bool par3, bool par4)
	{
		walking = par1;
		sprinting = par2;
		isCrouching = par3;
		isProne = par4;
	}

	/// <summary>
	/// Server: the held item acts first; unless it declines (guns), what the eye ray meets within 3
	/// units is hit.
	/// </summary>
	[Command]
	public void CmdLeftClick(Vector3 par1, Vector3 par2)
	{
		ItemStack stack = inventory.GetHeldItemStack();
		RaycastHit hit;

		if ((stack == null || stack.GetItem().OnLeftClicked(stack, this)) && RaycastFromEye(par1, par2, out hit))
		{
			IEntity entity = hit.transform.GetComponentInParent<IEntity>();
			if (entity != null && stack != null)
			{
				stack.GetItem().OnLeftClickedEntity(stack, this, entity, hit.point);
			}

			IPlayerInteractable interactable = hit.transform.GetComponentInParent<IPlayerInteractable>();
			if (interactable != null)
			{
				interactable.OnPlayerLeftClick(gameObject, stack, stack != null ? stack.GetItem().GetDamageDealt() : 0, hit.point);
			}
		}
	}

	/// <summary>
	/// Server: the held item is used, then used on what the eye ray meets within 3 units (water, a
	/// pump), and that object is clicked (a door, an item on the ground).
	/// </summary>
	[Command]
	public void CmdRightClick(Vector3 par1, Vector3 par2)
	{
		ItemStack stack = inventory.GetHeldItemStack();
		RaycastHit hit;

		if (stack != null)
		{
			stack.GetItem().OnRightClicked(stack, this);
		}

		if (RaycastFromEye(par1, par2, out hit))
		{
			if (stack != null)
			{
				stack.GetItem().OnInteracted(stack, this, hit.transform.gameObject, hit.point);
			}

			IPlayerInteractable interactable = hit.transform.GetComponentInParent<IPlayerInteractable>();
			if (interactable != null)
			{
				interactable.OnPlayerRightClick(gameObject, stack);
			}
		}
	}

	/// <summary>
	/// Passes through this player's own colliders, which the camera sits inside.
	/// </summary>
	private bool RaycastFromEye(Vector3 par1, Vector3 par2, out RaycastHit par3)
	{
		par2 = par2.normalized;

		while (Physics.Raycast(par1, par2, out par3, 3f))
		{
			if (par3.transform.GetComponentInParent<EntityPlayer>() != this)
			{
				return true;
			}
			par1 = par3.point + par2 * 0.05f;
		}
		return false;
	}

	[Command]
	public void CmdSendItemCommand(string par1, Vector3 par2, Vector3 par3)
	{
		ItemStack stack = inventory.GetHeldItemStack();
		if (stack != null)
		{
			stack.GetItem().OnItemCommandReceived(stack, this, par1, par2, par3);
		}
	}

	[ClientRpc]
	public void RpcSendItemCommand(string par1, Vector3 par2)
	{
		ItemStack stack = inventory.GetHeldItemStack();
		if (stack != null)
		{
			stack.GetItem().OnItemRpcReceived(stack, this, par1, par2);
		}
	}

	/// <summary>
	/// Server only. Worn armor takes its protection in percent off the damage and wears by one.
	/// At zero health the player dies, the death message is printed and everything carried is
	/// dropped.
	/// </summary>
	public override bool AttackEntityFrom(DamageSource par1, int par2)
	{
		if (!isServer || isDead || isInvulnerable)
		{
			return false;
		}

		float protection = 0;
		for (int i = 0; i < 4 && !par1.bypassArmor; i++)
		{
			ItemStack armor = inventoryArmor.GetItemStackInSlot(i);
			if (armor != null && armor.GetItem() is ItemArmor)
			{
				protection += ((ItemArmor)armor.GetItem()).GetProtection(armor);
				armor.DamageItem(1);
			}
		}
		health -= (int)(par2 * (1f - protection / 100f));

		if (!par1.bypassCauseBleeding && Random.Range(0, 4) == 0)
		{
			isBleeding = true;
		}

		if (health <= 0)
		{
			health = 0;
			isDead = true;
			print(par1.GetDeathMessage(this));
			DropAll(inventory, inventory.GetInventorySize());
			DropAll(inventoryArmor, inventoryArmor.GetInventorySize());
			InventoryPlayerGunCrafting bench = GetComponent<InventoryPlayerGunCrafting>();
			DropAll(bench, bench.GetInventorySize());
		}
		return true;
	}

	private void DropAll(IInventory par1, int par2)
	{
		for (int i = 0; i < par2; i++)
		{
			inventory.DropItemStack(par1.GetItemStackInSlot(i));
			par1.SetItemStackInSlot(null, i);
		}
	}

	public void InitRespawn()
	{
		CmdRespawn();
	}

	[Command]
	public void CmdRespawn()
	{
		health = 100;
		foodLevels.SetFoodLevel(100);
		waterLevels.SetWaterLevel(100);
		isBleeding = false;
		hasBrokenLeg = false;
		isInfected = false;
		isOnFire = false;
		tickAdrenaline = 0;
		transform.position = spawnPosition;
		isDead = false;
	}

	public void IncreaseHealth(int par1)
	{
		health = Mathf.Min(100, health + par1);
	}

	public void StartConsumingItem(ItemStack par1, float par2)
	{
		isConsuming = true;
		StartCoroutine(ConsumeItem(par1, par2));
	}

	private IEnumerator ConsumeItem(ItemStack par1, float par2)
	{
		yield return new WaitForSeconds(par2);
		par1.GetItem().OnItemConsumed(par1, this);
		isConsuming = false;
	}

	public bool IsWalking()
	{
		return walking;
	}

	public bool IsSprinting()
	{
		return sprinting;
	}

	public bool IsHeadUnderWater()
	{
		return IsPointInWater(isProne ? 0.5f : (isCrouching ? 1.0f : 1.6f));
	}

	public ClientCamera GetClientCamera()
	{
		return ClientCamera.Instance();
	}

	public float GetGunSpread()
	{
		return gunSpread;
	}

	public void AdjustGunSpread(float par1, float par2, float par3)
	{
		gunSpread = Mathf.Clamp(gunSpread + par1, par3, par2);
	}

	public FoodLevels GetFoodLevels()
	{
		return foodLevels;
	}

	public WaterLevels GetWaterLevels()
	{
		return waterLevels;
	}

	public void PlayAnimationLocally(string par1, int par2)
	{
		animator.Play(par1, par2);
	}

	public void PlayAnimationOnClient(string par1, int par2)
	{
		TargetPlayAnimation(connectionToClient, par1, par2);
	}

	[TargetRpc]
	public void TargetPlayAnimation(NetworkConnection par1, string par2, int par3)
	{
		PlayAnimationLocally(par2, par3);
	}

	public void PlaySoundHitmarker()
	{
		TargetPlaySoundHitmarker(connectionToClient);
	}

	[TargetRpc]
	public void TargetPlaySoundHitmarker(NetworkConnection par1)
	{
		AudioManager.GetAudioManager().PlaySoundFollowLocalPlayer("Misc/hitmarker");
	}

	/// <summary>
	/// Writes the three inventories, health, hunger, thirst and position to this player's save file.
	/// </summary>
	public void SavePlayerData()
	{
		JSONObject json = new JSONObject();
		JSONObject inv = new JSONObject();
		JSONObject armor = new JSONObject();
		JSONObject bench = new JSONObject();

		inventory.SaveToJSON(inv);
		inventoryArmor.SaveToJSON(armor);
		GetComponent<InventoryPlayerGunCrafting>().SaveToJSON(bench);
		json.Add("inventory", inv);
		json.Add("armor", armor);
		json.Add("gunCrafting", bench);
		// A dead player continues alive.
		json.Put("health", isDead ? 100 : health);
		json.Put("food", foodLevels.GetFoodLevel());
		json.Put("water", waterLevels.GetWaterLevel());
		json.Put("x", transform.position.x);
		json.Put("y", transform.position.y);
		json.Put("z", transform.position.z);

		File.WriteAllText(SavedDataManager.GetPlayerFile(USERNAME), json.ToString());
	}

	/// <summary>
	/// Server: loads what SavePlayerData wrote for this name, if New Game has not cleared it.
	/// </summary>
	private void LoadPlayerData()
	{
		string file = SavedDataManager.GetPlayerFile(USERNAME);

		if (File.Exists(file))
		{
			JSONObject json = (JSONObject)JSONNode.Parse(File.ReadAllText(file));

			inventory.LoadFromJSON((JSONObject)json["inventory"]);
			inventoryArmor.LoadFromJSON((JSONObject)json["armor"]);
			GetComponent<InventoryPlayerGunCrafting>().LoadFromJSON((JSONObject)json["gunCrafting"]);
			health = json["health"].AsInt;
			foodLevels.SetFoodLevel(json["food"].AsInt);
			waterLevels.SetWaterLevel(json["water"].AsInt);
			transform.position = new Vector3(json["x"].AsFloat, json["y"].AsFloat, json["z"].AsFloat);
		}
	}
}
