// Stands in for the Post-Processing Stack's GraphicsUtils: Destroy as at run time.
namespace UnityEngine.PostProcessing
{
	public static class GraphicsUtils
	{
		public static void Destroy(Object obj)
		{
			if (obj != null)
			{
				Object.Destroy(obj);
			}
		}
	}
}
