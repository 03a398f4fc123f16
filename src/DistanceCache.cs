/*
 * Caches half of the box collider's x size, read once in Awake.
 */
using UnityEngine;

public class DistanceCache : MonoBehaviour
{
    [HideInInspector]
    public float halfSize;
    

    private void Awake()
    {
        halfSize = GetComponent<BoxCollider>().size.x / 2;
    }
}
