/*
 * Runs Init, then gives gameplay a difficulty built from the mission's level difficulty plus its
 * overrides.
 */
using LorvaTor.Injection;
using UnityEngine;

namespace App
{
    public class InitGameplayMission : BaseMissionCommand
    {
        #region Injected Dependencies
        [Inject(false)]
        private Gameplay gameplay;
        #endregion
        
        public void Execute()
        {
            Init();
            gameplay.difficultyParameters = mission.GetDifficultyParams();
        }
    }
}
