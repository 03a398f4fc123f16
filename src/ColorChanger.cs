using UnityEngine;

public class ColorChanger : MonoBehaviour {

    // Use this for initialization
    void Start () {
        GetComponent<MeshRenderer>().material.color = Random.ColorHSV(0f,1f,1f,1f,0.5f,1f);
    }

}
