namespace App
{
    // Index of each Hub section in the Hub's container
    public enum Section
    {
        Shop,
        Packs,
        LevelSelect,
        Workshop,
        Achievements
    }
}
