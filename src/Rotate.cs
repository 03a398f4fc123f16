using UnityEngine;

/// <summary>
/// Spins the object about its local X axis at speed degrees per second, independent of frame rate.
/// </summary>
public class Rotate : MonoBehaviour {

    public float speed;

    void Update () {
        transform.Rotate (speed * Time.deltaTime, 0, 0);
    }
}
