namespace Scripts.Controller.MobsCollectionControllers
{
    /// <summary>
    /// The kinds of enemy in the bestiary; each kind shows after its own number of kills.
    /// </summary>
    public enum MobType
    {
        Standard,
        Rare,
        Boss
    }
}
