/*
 * Lets an object hand out its state and restore it, typed only as object.
 */
namespace zenvelin
{
    public interface IRewindable
    {

        void RewindSetState(object state);
        object RewindGetState();
    }
}
