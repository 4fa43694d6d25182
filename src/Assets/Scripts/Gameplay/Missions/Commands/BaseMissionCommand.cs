/*
 * Base for mission commands. Init injects the loadout and mission manager and uses the given
 * mission, or the manager's current mission if none is given. It then caches that mission's
 * properties and parameters in fields that subclasses read after calling Init.
 */
using LorvaTor;
using LorvaTor.Injection;
using UnityEngine;

namespace App
{
    public class BaseMissionCommand
    {
        public MissionAsset mission;
        public MissionAsset.MissionProperties properties;
        public MissionParameter parameters;
        
        [Inject(false)]
        public Loadout loadout;
        [Inject(false)]
        public MissionManager missions;
        
        public virtual void Init(MissionAsset mission = null)
        {
            Injector.Inject(this);
            
            if (mission == null)
            {
                mission = missions.CurrentMission;
            }
            
            Debug.Log(GetType().Name + ": " + mission.name);
            this.mission = mission;
            this.properties = mission.Properties;
            this.parameters = mission.Properties.Parameters;
        }
    }
}
