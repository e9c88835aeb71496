/*
 * Five foliage kinds with implicit values 0 to 4, Tree being 0.
 */
namespace zenvelin.sbr2
{
    public enum FoliageType { Tree, Rock, Grass, Bush, Stuff }
}
