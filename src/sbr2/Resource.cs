namespace zenvelin.sbr2
{
    /**
     * The resource upgrades for bike and player has their value stored in Saves.LevelSettings.Resources field.
     * Therefore ordering is important for matching the resource to its index.
     */
    public enum Resource { Gem=0, XP=1, Coin=2, Key=3, Shard=4, Token=5, Chip=6, CapabilityPoint=7, Item = 8, Consumeable = 9, Time = 10 };
}
