/*
 * Wraps sign-in and sign-out on the active social platform, with an on/off preference that lasts
 * between sessions. On Start it signs in automatically after a short delay when the preference is
 * on. SignIn raises onSignIn, then requests authentication, and the outcome arrives later through
 * onSignInResult. Activate stores the preference first and then signs in or out to match it. Other
 * components hook into these events.
 */
using LorvaTor;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms;

namespace App
{ 
    public class GameSocial : MonoBehaviour
    {
        public const string STORAGE_KEY = "GameSocial"; 
        
        public UnityEvent onSignOut = new UnityEvent();
        public UnityEvent onSignIn = new UnityEvent();
        public GameSocialSignInResult onSignInResult = new GameSocialSignInResult();

        private void Start()
        {
            if(this.activated)
            {
                UI.Animations.DelayCallTo(() =>
                {
                    SignIn();
                }, 0.1f, this.transform);
            }
        }

        public bool isAuthenticated
        {
            get
            {
                // Also guards against a null localUser before reading authenticated.
                return Social.Active.localUser != null && Social.Active.localUser.authenticated;
            }
        }
        
        public bool activated
        {
            get
            {
                // Defaults to 1, so social features count as activated until the player turns them
                // off.
                return PlayerPrefs.GetInt("GameSocialActivated", 1) == 1;
            }
            set
            {
                PlayerPrefs.SetInt("GameSocialActivated", value ? 1 : 0);
                // Writes to disk at once, so the choice survives a crash.
                PlayerPrefs.Save();
            }
        }

        public void SignIn()
        {
            // Fires before authentication starts. Listeners needing the outcome should use
            // onSignInResult.
            onSignIn.Invoke();
            Social.Active.localUser.Authenticate(ProcessAuthentication);
        }
        
        public void SignOut()
        {
            // Only raises onSignOut. No platform sign-out call is made here.
            onSignOut.Invoke();
        }

        private void ProcessAuthentication(bool success)
        {
            if (success) 
            {
                onSignInResult.Invoke(true);
            }
            else
            {
                onSignInResult.Invoke(false);
            }
        }
        
        public void Activate(bool activate)
        {
            activated = activate;

            // Turning off signs out only when authenticated. Otherwise only the preference
            // changes. Turning on always calls SignIn, even if already authenticated.
            if (isAuthenticated == true && activate == false)
            {
                SignOut();
            }
            else if (activate == true)
            {
                SignIn();
            }
        }
    }

    public class GameSocialSignInResult : UnityEvent<bool> {}
}
