/*
 * Saved progress of one achievement. Copy takes progress, active and collected from another state
 * but keeps this state's id.
 */
namespace LorvaTor.Achievements
{
    [System.Serializable]
    public class AchievementState
    {
        public string id;
        public float progress;
        public bool active = true;
        public bool collected;

        public void Copy(AchievementState from)
        {
            progress = from.progress;
            active = from.active;
            collected = from.collected;
        }
    }
}
