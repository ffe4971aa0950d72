/*
 * Lists eight fog presets, numbered from zero, Clear through Custom.
 */
namespace DynamicFogAndMist
{
	public enum FOG_PRESET
	{
		Clear,
		Mist,
		WindyMist,
		GroundFog,
		Fog,
		HeavyFog,
		SandStorm,
		Custom
	}
}
