/*
 * Mirrors local achievement progress to the active social platform while the player is signed in.
 * Start injects dependencies and subscribes to sign-in and sign-out. A successful sign-in attaches
 * listeners for achievement completion and increments, then loads the online achievements for
 * reconciling. Sign-out detaches those listeners. Reconciling runs only when
 * resolveAchievementsOnLoad is set, and it pulls local state toward online state: completion is
 * forced and the higher progress is kept.
 */
using LorvaTor;
using LorvaTor.Achievements;
using LorvaTor.Injection;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace App
{
    public class AchievementsSocial : MonoBehaviour
    {
        [SerializeField] private bool resolveAchievementsOnLoad;
        [Inject(false)] private GameSocial social;
        [Inject(false)] private AchievementManager achievements;

        private void Start()
        {
            // Must run before the listener setup below, since social and achievements are filled
            // in only by injection.
            Injector.Inject(this);

            social.onSignInResult.AddListener(OnSocialSignIn);
            social.onSignOut.AddListener(OnSocialSignOut);
        }

        public void OnSocialSignOut()
        {
            achievements.onAchievementComplete.RemoveListener(OnAchievementComplete);
            achievements.onAchievementIncrement.RemoveListener(OnAchievementIncrement);
        }
        
        public void OnSocialSignIn(bool success)
        { 
            if(success == false) {
                return;
            }
            
            achievements.onAchievementComplete.AddListener(OnAchievementComplete);
            achievements.onAchievementIncrement.AddListener(OnAchievementIncrement);
            
            Social.LoadAchievements(ResolveAchievements);
        }
        
        private void OnAchievementComplete(Achievement achievement)
        {
            Debug.Log("AchievementsSocial :: onAchievementComplete");
            // Completion is reported as 1 of 1, which becomes 100 percent progress.
            OnAchievementIncrement(achievement, 1, 1);
        }

        private void OnAchievementIncrement(Achievement achievement, int current, int total)
        {
            string id = achievement.online.googlePlayId;
            // Converts to a percentage. Example: current 3, total 4 gives 0.75, then 75.
            double progress = (float)current / total;
            progress *= 100;
            
            // Achievements without a Google Play id are not reported to the platform.
            if(id.IsNullOrEmpty() == false)
            {
                Social.Active.ReportProgress(id, progress, OnAchievementUpdate_Callback);
            }
        }
 
        
        private void OnAchievementUpdate_Callback(bool success)
        {
        }

        void ResolveAchievements(IAchievement[] onlineAchievements)
        {
            // When the flag is off, the loaded online data is ignored.
            if(resolveAchievementsOnLoad == false)
            {
                return;
            }
            
            // Works on an array snapshot of the local list. Null entries are skipped below.
            Achievement[] localAchievements = achievements.achievements.achievements.ToArray();
            
            foreach(IAchievement onlineAchievement in onlineAchievements)
            {
                foreach(Achievement localAchievement in localAchievements)
                { 
                    if(localAchievement == null)
                    {
                        continue;
                    }

                    if(onlineAchievement.id == localAchievement.id)
                    {
                        // A completion mismatch in either direction completes the local
                        // achievement. The break then moves on to the next online achievement
                        // without comparing progress.
                        if(onlineAchievement.completed != localAchievement.IsComplete())
                        {
                            Debug.LogWarning("AchievementsSocial :: Completed State of " +localAchievement.id +" is different between online and local version. Set Completed everywhere");
                            localAchievement.Complete();
                            break;
                        }

                        // Local progress is turned into a percentage so it can be compared with
                        // percentCompleted.
                        float localProgress = (localAchievement.Progress / localAchievement.total) *100;
                        if(onlineAchievement.percentCompleted != localProgress)
                        {
                            Debug.LogWarning("AchievementsSocial :: Progress State of " +localAchievement.id +" is different between online and local version. Set Highest Progress everywhere");
                            // Keeps the larger value. Example: online 40 and local 60 gives
                            // SetProgress(60, false).
                            double highestProgress = onlineAchievement.percentCompleted > localProgress ? onlineAchievement.percentCompleted : localProgress;
                            localAchievement.SetProgress((float)highestProgress, false);
                        }
                        break;
                    }
                }
            }
        }

        public void OpenAchievementUI()
        {
            Social.Active.ShowAchievementsUI();
        }
    }
}
