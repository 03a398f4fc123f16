using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads a scene by its build-settings index in single mode, which replaces the current scene.
/// </summary>
public class SceneLoader : MonoBehaviour {

    public void LoadScene (int num) {
        SceneManager.LoadScene (num);
    }

}
