/*
 * Six terrain kinds by declaration order, Forest being 0 and Beach 5.
 */
namespace zenvelin.sbr2
{
    public enum TerrainType { Forest, Spring, Fall, Winter, Cloud, Beach }
}
