/*
 * Loader for a start scene. After one second it begins loading the NextScene build index
 * asynchronously, with activation held back. It then waits time seconds, waits for the load to
 * reach 0.9, and waits for the GDPRManager on the same object to report CanContinue before
 * activating the scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GotoNextScene : MonoBehaviour {

    public int NextScene;
    public float time;

    private GDPRManager gdprManager;

    IEnumerator Start()
    {
        gdprManager = GetComponent<GDPRManager>();

        yield return new WaitForSeconds(1f);

        LoadScene();
    }

    void LoadScene()
    {
        var loadingScene = SceneManager.LoadSceneAsync(NextScene);
        loadingScene.allowSceneActivation = false;

        StartCoroutine(LoadProgress(loadingScene));
    }

    IEnumerator LoadProgress(AsyncOperation load)
    {
        var wait = new WaitForSeconds(0.25f);
        yield return new WaitForSeconds(time);

        // While allowSceneActivation is false, Unity's load progress stops at 0.9, so this loop
        // ends once loading is done. Both waits poll every 0.25 s.
        while(load.progress < 0.9f)
        {            
            yield return wait;
        }

        while (!gdprManager.CanContinue)
        {            
            yield return wait;
        }

        load.allowSceneActivation = true;
    }
}
