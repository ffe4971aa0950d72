// Stands in for the Dynamic Fog & Mist asset's DynamicFog component (on the cameras and scope
// lenses): the fog distance as plain state. There is no fog material to push it to.
using UnityEngine;

namespace DynamicFogAndMist
{
	public class DynamicFog : MonoBehaviour
	{
		/// <summary>Fog distance, a fraction of the camera's far range.</summary>
		public float distance;

		/// <summary>Would push the settings to the fog material; nothing is drawn here.</summary>
		public void UpdateMaterialProperties()
		{
		}
	}
}
