/*
 * Receives enter, stay and exit calls naming the Trigger2D and the other Collider2D.
 */
using UnityEngine;

public interface ITrigger2DReceiver
{
    void OnCustomTriggerEnter2D(Trigger2D trigger, Collider2D other);
    void OnCustomTriggerStay2D(Trigger2D trigger, Collider2D other);
    void OnCustomTriggerExit2D(Trigger2D trigger, Collider2D other);
}
