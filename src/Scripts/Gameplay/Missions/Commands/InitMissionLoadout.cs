/*
 * Prepares the loadout scene for the current mission. It fixes the difficulty selector to the
 * mission's difficulty and shows the adjusted difficulty info. When towers or heroes are imposed,
 * it switches the loadout to a temporary, force-available set holding them.
 */
using UnityEngine;

namespace App
{
    public class InitMissionLoadout : BaseMissionCommand
    {
        public void Execute(UI.LoadoutScene scene)
        {

            Init();

            scene.difficulty.SetFixed(properties.MissionDifficuty);
            DifficultyParameters difficulty = mission.GetDifficultyParams();
            scene.info.UpdateInfos(difficulty);
            
            if (parameters.UseImposedTowers || parameters.UseImposedHeroes)
            {
                // Temporary mode and forceAvailable are set once, before either imposed list is
                // written, whichever of the two flags is on; the scene flags then record which of
                // the two lists were imposed.
                loadout.SetTemporary();
                loadout.forceAvailable = true;

                if (parameters.UseImposedTowers)
                {

                    loadout.towers.Set(parameters.ImposedTowers);
                    scene.imposedTowers = true;
                }

                if (parameters.UseImposedHeroes)
                {
                    loadout.heroes.Set(parameters.ImposedHeroes);
                    scene.imposedHeroes = true;
                }
            }

            if (parameters.UseRestrictedTowers || parameters.UseRestrictedHeroes)
            {
                Debug.LogError("Loadout restrictions not implemented yet");
            }

        }

    }
}
