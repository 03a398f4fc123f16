using Firebase;
using UnityEngine;

/// <summary>
/// Asks Firebase to check its dependencies; Firebase calls stay skipped until canUse is true.
/// </summary>
public class FirebaseCheckDependencies : MonoBehaviour
{
    public static bool canUse;

    void Start()
    {
        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
        {
            canUse = task.Result == DependencyStatus.Available;
        });
    }
}
