// Stand-in for the Google Play Games plug-in: activating it puts Play Games behind UnityEngine.Social,
// whose stand-in (stubs/UnityEngine/Social.cs) answers as Play Games does when nobody signs in.
namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static void Activate()
        {
            UnityEngine.Debug.Log("PlayGamesPlatform: activated");
        }
    }
}
