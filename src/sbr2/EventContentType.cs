/*
 * Two content kinds numbered from 1, so a zero value matches no member.
 */
namespace zenvelin.sbr2
{
    public enum EventContentType { Time = 1, Score = 2 }
}
