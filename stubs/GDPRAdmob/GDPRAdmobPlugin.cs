// Stand-in for the GDPR consent plug-in for AdMob: the consent check answers that the player is in the EU.
using System;

namespace GDPRAdmob
{
    public class GDPRAdmobPlugin
    {
        /// <summary>
        /// What the check answers: true (in the EU) unless a test says otherwise.
        /// </summary>
        public static bool IsInEU = true;

        /// <summary>
        /// False makes the check never answer, as when the SDK can't be reached.
        /// </summary>
        public static bool Answers = true;

        private static readonly GDPRAdmobPlugin instance = new GDPRAdmobPlugin();

        // consentStatus (0: unknown, no consent given through the SDK), isInEU.
        public event Action<int, bool> OnConsentInfoUpdated;
        public event Action<string> OnFailedToUpdateConsentInfo;

        public static GDPRAdmobPlugin GetInstance()
        {
            return instance;
        }

        public void SetDebug(int debugGeography)
        {
        }

        public void Init()
        {
        }

        public void CheckConsent(string[] publisherIds)
        {
            if (!Answers)
            {
                UnityEngine.Debug.Log("GDPRAdmob: consent check sent, no answer");
                return;
            }
            UnityEngine.Debug.Log("GDPRAdmob: consent info updated, in EU: " + IsInEU);
            if (OnConsentInfoUpdated != null) OnConsentInfoUpdated(0, IsInEU);
        }
    }
}
