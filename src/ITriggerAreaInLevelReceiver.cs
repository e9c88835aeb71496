/// <summary>
/// Notified on entering or exiting a TriggerAreaInLevel, which is passed to both calls.
/// </summary>
public interface ITriggerAreaInLevelReceiver
{
    void TriggerAreaEnter(TriggerAreaInLevel triggerAreaInLevel);
    void TriggerAreaExit(TriggerAreaInLevel triggerAreaInLevel);
}
