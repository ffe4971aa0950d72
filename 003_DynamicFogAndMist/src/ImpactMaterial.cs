using UnityEngine;

/// <summary>
/// The impact effect and sounds of a hit surface. The defaults are the ones GameObjectUtil plays for
/// a surface without this component.
/// </summary>
public class ImpactMaterial : MonoBehaviour {

	public string effectName = "Impact Stone";
	public string[] soundNames = new string[] { "Impacts/dirt1", "Impacts/dirt2", "Impacts/dirt3", "Impacts/dirt4" };

	public void PlayEffect(Vector3 par1, Vector3 par2){
		ParticleEffectManager.Instance().PlayParticleEffect(effectName, par1, par2);
		if(soundNames.Length > 0){
			AudioManager.GetAudioManager().PlaySound(soundNames[Random.Range(0, soundNames.Length)], par1, 1f, 1f);
		}
	}
}
