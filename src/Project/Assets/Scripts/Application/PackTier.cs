/*
 * Three pack tiers; only their names are defined here.
 */
namespace App
{
    public enum PackTier
    {
        Tier1,
        Tier2,
        Tier3
    }
}
