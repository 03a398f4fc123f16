// The rest of the scenes' scripts: debug panels and tests, and the decoration of road pieces.
using UnityEngine;
using UnityEngine.UI;

namespace GameStart
{
    public static partial class Scenes
    {
        /// <summary>Scene 0's self-tests, run at start.</summary>
        static void BuildLoadingTests()
        {
            // Both test components share one object in scene 0.
            GameObject tests = Obj("Tests");
            Add<DETest>(tests);
            Add<RandomPatternTest>(tests);
        }

        static void BuildExtras()
        {
            // BuildExtras runs last in BuildGame, so menu and all of nav's panels are already set.
            NavigationManager nav = menu.GetComponent<NavigationManager>();
            Add<FPSReporter>(Obj("FPSReporter"));

            GameObject cheats = Ui("Cheats", nav.settingsMenu.transform);
            Cheats cheat = Add<Cheats>(cheats);
            cheat.text = Label("Resolution", cheats.transform);
            cheat.light1 = Obj("Light1");
            Add<Light>(cheat.light1);
            cheat.light2 = Obj("Light2");
            Add<Light>(cheat.light2);
            Btn("ToogleLight1", cheats.transform, cheat, "ToogleLight1");
            Btn("ToogleLight2", cheats.transform, cheat, "ToogleLight2");
            Btn("CycleResolutions", cheats.transform, cheat, "CycleResolutions");

            // Find("Score") relies on the lose menu's Score label made by BuildCoinCounter. It
            // gets a fresh Font before FontCache is added.
            Text score = nav.loseMenu.transform.Find("Score").GetComponent<Text>();
            score.font = new Font();
            Add<FontCache>(score.gameObject);
            // Both rate objects sit in the more-games menu, one per HideSelfi variant.
            Add<HideSelfiAndroid>(Ui("AndroidOnlyRate", nav.moreGamesMenu.transform));
            Add<HideSelfiOS>(Ui("IosOnlyRate", nav.moreGamesMenu.transform));
        }

        /// <summary>A road piece's decoration: a building of random colour and a turning sign.</summary>
        static void Decorate(GameObject piece)
        {
            // The building sits at half the piece length and 12 units back. The sign sits at a
            // quarter of it, 3 up and 9 back, turning at speed 90.
            GameObject building = Obj("Building", piece.transform, new Vector3(PieceLength / 2, 0, -12));
            Add<MeshRenderer>(building);
            Add<ColorChanger>(building);
            Add<Rotate>(Obj("Sign", piece.transform, new Vector3(PieceLength / 4, 3, -9))).speed = 90;
        }
    }
}
