using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the scene at build index 2.
/// </summary>
public class RunOtherScene : MonoBehaviour {

	public void GotoLeagueScene(){
        SceneManager.LoadScene(2);
	}	
}
