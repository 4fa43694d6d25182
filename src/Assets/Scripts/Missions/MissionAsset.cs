/*
 * Mission data stored as a ScriptableObject. A serializable MissionProperties block holds the id,
 * texts, icon, level, difficulty, player level bounds, gameplay parameters and reward.
 * GetDifficultyParams builds the difficulty a run uses: it takes the level's entry for the mission
 * difficulty and overlays the mission's lives, resources and added wave count. The Clear methods
 * reset the info, parameter and reward parts.
 */
using UnityEngine;
using LorvaTor;

namespace App
{
    [System.Serializable]
    public class MissionAsset : ScriptableObject
    {
        [SerializeField]
        public MissionProperties Properties;

        /// <summary>
        /// These are private and lack SerializeField, so Unity does not save them; each starts as
        /// 50 false flags on creation and is reached only through the two properties below.
        /// </summary>
        private bool[] waveAddFoldouts = new bool[50];
        private bool[] waveAddSpawnsFoldouts = new bool[50];

        /// <summary>
        /// Creating Properties here means a new asset never has a null block; when saved data
        /// exists, Unity's deserialization overwrites this field.
        /// </summary>
        public MissionAsset() : base()
        {
            this.Properties = new MissionProperties();
        }

        [System.Serializable]
        public class MissionProperties
        {
            [SerializeField]
            [HideInInspector]
            public bool ShowMissionInfos;
            [SerializeField]
            public int MissionId;
            [SerializeField]
            public string MissionTitle;
            [SerializeField]
            public string MissionBody;
            [SerializeField]
            public Sprite MissionIcon;
            
            [SerializeField]
            public Level MissionLevel;
            [SerializeField]
            public Level.Difficulty MissionDifficuty;
            [SerializeField]
            public int MissionMinPlayerLevel;
            [SerializeField]
            public int MissionMaxPlayerLevel;
            
            [SerializeField]
            [HideInInspector]
            public bool ShowMissionParameters;
            [SerializeField]
            public MissionParameter Parameters;
            
            [SerializeField]
            [HideInInspector]
            public bool ShowMissionReward;
            [SerializeField]
            public GameReward Reward;
            
            public MissionProperties()
            {
            }
        }

        public bool[] WaveAddFoldouts
        {
            get
            {
                return waveAddFoldouts;
            }
            set
            {
                waveAddFoldouts = value;
            }
        }

        public bool[] WaveAddSpawnFoldouts
        {
            get
            {
                return waveAddSpawnsFoldouts;
            }
            set
            {
                waveAddSpawnsFoldouts = value;
            }
        }
        
        public DifficultyParameters GetDifficultyParams()
        {
            // The difficulty enum is cast to an index into the level's difficulties array, so a
            // difficulty whose underlying value is 1 picks the second entry.
            DifficultyParameters missionDiff = Properties.MissionLevel.difficulties[(int)Properties.MissionDifficuty];
            MissionParameter parameters = Properties.Parameters;
        
            // Overrides are written to the object Clone returns rather than straight onto the
            // level's entry.
            DifficultyParameters customDiff = missionDiff.Clone();
        
            if (parameters.UseMissionLives)
            {
                customDiff.life = parameters.MissionLives;
            }
            if (parameters.UseMissionResources)
            {
                customDiff.resources = parameters.MissionResources;
            }
            if (parameters.UseWaveAddStream)
            {
                // Adds the length of the add-stream's waves array to the base count: 20 level
                // waves plus 3 added waves gives 23.
                customDiff.SetWavesCount(customDiff.WavesCount() + parameters.WaveAdd_StreamToAdd.waves.Length);
            }
        
            return customDiff;
        }

        public void ClearMissionInfos()
        {
            this.Properties.MissionId = 0;
            this.Properties.MissionTitle = string.Empty;
            this.Properties.MissionBody = string.Empty;
        }
        
        public void ClearMissionParameters()
        {
            this.Properties.Parameters.Reset();
        }

        public void ClearMissionReward()
        {
            this.Properties.Reward = null;
        }

    }
}
