/*
 * Default is 0, while All, Item, Coin and Shard take -1 to -4.
 */
namespace zenvelin.sbr2
{
    public enum LevelType { Default = 0, All = -1, Item = -2, Coin = -3, Shard = -4 }
}
