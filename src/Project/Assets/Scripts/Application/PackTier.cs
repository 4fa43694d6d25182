namespace App
{
    /// <summary>
    /// Content level of a pack: the index of its filler
    /// </summary>
    public enum PackTier
    {
        Tier1,
        Tier2,
        Tier3
    }
}
