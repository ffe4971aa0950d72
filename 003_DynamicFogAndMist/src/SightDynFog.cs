/*
 * Exposes a per-object fog percentage change, 0.1 unless set in the inspector.
 */
using UnityEngine;

public class SightDynFog : MonoBehaviour
{
    public float fogPercentageChange = 0.1f;
}
