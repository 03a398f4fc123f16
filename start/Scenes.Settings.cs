// Scene 1 (game): the settings menu.
using UnityEngine;
using UnityEngine.UI;

namespace GameStart
{
    public static partial class Scenes
    {
        static void BuildSettings()
        {
        }
    }
}
