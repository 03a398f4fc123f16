using UnityEngine;

public class ColorChanger : MonoBehaviour {

    // Use this for initialization
    void Start () {
        // Changing sharedMaterial affects every renderer that uses that material, not only this
        // one.
        GetComponent<MeshRenderer>().sharedMaterial.color = Random.ColorHSV(0f,1f,1f,1f,0.5f,1f);
    }

}
