/*
 * Event is 1 and Tournament is 2, so zero has no name.
 */
namespace zenvelin.sbr2
{
    public enum EventType { Event = 1, Tournament = 2 }
}
