/*
 * Caches the first Text found on this object or its children; stateMachine is a public reference.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoDisplay : MonoBehaviour {
    public CarStateMachine stateMachine;
    Text text;

    // Use this for initialization
    void Awake () {
        text = GetComponentInChildren<Text>();
    }
}
