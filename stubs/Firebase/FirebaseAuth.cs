// Stand-in for the Firebase Authentication SDK: anonymous sign-in hands out a new user id after each sign-out.
using System.Threading.Tasks;

namespace Firebase.Auth
{
    public class FirebaseUser
    {
        public FirebaseUser(string userId)
        {
            UserId = userId;
            DisplayName = string.Empty;
        }

        public string UserId { get; private set; }

        // Anonymous users have no name.
        public string DisplayName { get; private set; }
    }

    public class FirebaseAuth
    {
        public static FirebaseAuth DefaultInstance { get; } = new FirebaseAuth();

        private FirebaseUser currentUser;
        private int usersCreated;

        /// <summary>
        /// Answers with the signed-in user, or a new anonymous one ("user1", "user2"...) after a
        /// sign-out. The task is already completed.
        /// </summary>
        public Task<FirebaseUser> SignInAnonymouslyAsync()
        {
            if (currentUser == null)
            {
                usersCreated++;
                currentUser = new FirebaseUser("user" + usersCreated);
                UnityEngine.Debug.Log("FirebaseAuth: signed in anonymously as " + currentUser.UserId);
            }
            return Task.FromResult(currentUser);
        }

        public void SignOut()
        {
            currentUser = null;
        }
    }
}
