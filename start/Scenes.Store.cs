// Scene 1 (game): the garage, the coin market and the more-games menu.
using UnityEngine;
using UnityEngine.UI;

namespace GameStart
{
    public static partial class Scenes
    {
        static void BuildStore()
        {
        }
    }
}
