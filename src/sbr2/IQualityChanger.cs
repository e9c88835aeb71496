/*
 * A single method receiving the new quality level as a plain int.
 */
namespace zenvelin.sbr2
{
    public interface IQualityChanger
    {
        void ChangeQualityLevel(int newQualityLevel);
    }
}
