using UnityEngine;

namespace App
{
    /// <summary> Beam that stuns its target when it starts and burns it while it holds </summary>
    public class StunBeamAbility : BeamCannonAbility
    {
        public Stat damage = new Stat(10);
        public Stat stunDuration = new Stat(1);

        private bool burning;

        protected override void OnStartAttack()
        {
            burning = true;
            // Stun applies once per attack start; burning then lasts until OnStopAttack.
            StunEffect.Apply(target, stunDuration.value, transform);
        }

        protected override void OnStopAttack()
        {
            burning = false;
        }

        void LateUpdate()
        {
            if (burning)
                Health.Modify(target, -damage.value * Time.deltaTime, transform, true);
        }
    }
}
