/*
 * Three timing periods numbered 1 to 3; zero matches no named member.
 */
namespace zenvelin.sbr2
{
    public enum EventTimingType { Daily = 1, Weekly = 2, Monthly = 3 }
}
