/*
 * When a projectile explodes, passes the negated damage stat to Health.Modify for the projectile's
 * target, then applies a negated damage-over-time for dotDuration unless dot damage is zero.
 */
using UnityEngine;

namespace App
{
    /// <summary> Archer's exploding ball between long/short </summary> 
    public class ArcherCannonAbility : CannonAbility
    {
        public Stat damage = new Stat(1);
        public Stat dotDamage = new Stat(1);
        public Stat dotDuration = new Stat(2);

        public override void OnProjectileExplode(Projectile projectile)
        {
            Health.Modify(projectile.target, -damage.value, transform);
            if (dotDamage.value != 0)
                HealthChangerOverTime.Apply(projectile.target, -dotDamage.value, dotDuration.value, transform);
        }
    }
}
