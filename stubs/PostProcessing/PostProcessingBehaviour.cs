// Stands in for the Post-Processing Stack's PostProcessingBehaviour (on the cameras): only its
// enabled state is used; no image effects are drawn here.
namespace UnityEngine.PostProcessing
{
	public class PostProcessingBehaviour : MonoBehaviour
	{
	}
}
