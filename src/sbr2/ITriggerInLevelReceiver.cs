/*
 * Implementers receive TriggerExecuted along with the TriggerInLevel that was executed.
 */
namespace zenvelin.sbr2
{
    public interface ITriggerInLevelReceiver
    {
        void TriggerExecuted(TriggerInLevel triggerInLevel);
    }
}
