using UnityEngine;

/// <summary>
/// Marks an object where bottles and canteens can be filled and rags cleaned.
/// </summary>
public class EntityWaterPump : MonoBehaviour
{
}
