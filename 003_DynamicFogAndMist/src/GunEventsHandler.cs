/*
 * Drives the visible and audible effects of a gun model. OnBulletFired starts the particle effect,
 * plays the fired sound, lights the muzzle flash and draws a tracer line. It also sets a flag that
 * Update uses to switch the flash off once 0.05 seconds have passed. SetScopesActive toggles scope
 * lenses on the model's attachments and matches their fog to the camera's, and PlayAudio plays
 * named clips from the gun's sound folder under Guns/.
 */
using EConsole;
using UnityEngine;

public class GunEventsHandler : MonoBehaviour
{
	/// <summary>
	/// Child 0 must hold the muzzle flash's Light and LineRenderer, and child 1 the ParticleSystem.
	/// </summary>
	public GameObject animationFolder;

	bool shot;

	float flashTime;

	public string audioFolder;

	public void Update()
	{
		if (this.shot)
		{
			this.flashTime += Time.deltaTime;

			if (this.flashTime > 0.05f)
			{
				Transform muzzleFlash = this.animationFolder.transform.GetChild(0);
				Light light = muzzleFlash.GetComponent<Light>();
				light.enabled = false;
				LineRenderer lr = muzzleFlash.GetComponent<LineRenderer>();
				lr.enabled = false;
				this.shot = false;
				this.flashTime = 0;
			}
		}
	}

	public virtual void OnBulletFired(EntityPlayer par1, ItemStack par2, ItemGun par3, Vector3 par4)
	{
		this.shot = true;
        ParticleSystem part = this.animationFolder.transform.GetChild(1).GetComponent<ParticleSystem>();
        part.Play();

		AudioManager audioManager = AudioManager.GetAudioManager();
		string soundSuffix = string.Empty;
		// A stack with an attachment at position 2 plays the " SD" variant of the sound and fires
		// without the flash light, though the tracer line still shows.
		if (ItemGun.GetAttachment(par2, 2) != null)
		{
			soundSuffix = " SD";
		}
		audioManager.PlaySound(this.audioFolder + " Fired" + soundSuffix, par1.transform.position, 1f, 1f);

		Transform muzzleFlash = this.animationFolder.transform.GetChild(0);
		Light light = muzzleFlash.GetComponent<Light>();
		light.enabled = soundSuffix.Length == 0;
		LineRenderer lr = muzzleFlash.GetComponent<LineRenderer>();
		lr.enabled = true;
		lr.SetPosition(0, muzzleFlash.position);
		lr.SetPosition(1, muzzleFlash.position + par4.normalized * 50f);
	}

	public virtual void OnReload(EntityPlayer par1, ItemStack par2, ItemGun par3)
	{
	}

	public void SetScopesActive(bool par1)
	{
		// Each child of this object must have an Attachments child containing Slot 3; only a model
		// inside Slot 3 with an Attached/Lens path is toggled.
		for (int i = 0; i < this.transform.childCount; ++i)
		{
			Transform child = this.transform.GetChild(i);
			Transform attachments = child.Find("Attachments");
			Transform three = attachments.Find("Slot 3");
			if (three.childCount > 0)
			{
				Transform lens = three.GetChild(0).Find("Attached").Find("Lens");
		        if (lens != null)
		       	{
					lens.gameObject.SetActive(par1);
			        if (par1)
			        {
						GameObjectUtil.SetLayerRecursively(lens.gameObject, 13);
			        }
			        DynamicFogAndMist.DynamicFog dFog = lens.GetComponentInChildren<DynamicFogAndMist.DynamicFog>();
			        if (dFog != null && par1)
			        {
					    float maxFogDist = ClientCamera.Instance().GetComponent<DynamicFogAndMist.DynamicFog>().distance;
					    // Example: a camera fog distance of 400 and fogPercentageChange 0.25 give
					    // the lens fog a distance of 100, which UpdateMaterialProperties then
					    // applies.
					    dFog.distance = maxFogDist * dFog.GetComponent<SightDynFog>().fogPercentageChange;
					    dFog.UpdateMaterialProperties();
				    }
		        }
			}
		}
	}

	public virtual void PlayAudio(string par4)
	{
		AudioManager audioManager = AudioManager.GetAudioManager();
		GameObject localPlayer = GameObjectUtil.GetLocalPlayer();
		audioManager.PlaySound("Guns/" + audioFolder + "/" + par4, localPlayer.transform.position, 1f, 1f);
	}
}
