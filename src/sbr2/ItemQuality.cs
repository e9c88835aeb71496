/*
 * Four quality tiers valued 0 to 3 in declaration order, Common being 0.
 */
namespace zenvelin.sbr2
{
    public enum ItemQuality { Common, Rare, Epic, Legendary }
}
