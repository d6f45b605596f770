/*
 * Receives event callbacks through ICallback, logs each event's feature and parameter ids, and
 * passes the event unchanged to any CallbackHandler subscribers.
 */
namespace Meltazo
{
    using CTSoundCore;

    internal class EventMonitor : ICallback
    {
        public event EventCallbackHandler CallbackHandler;

        public void EventCallback(_stEventInfo eventInfo)
        {
            Util.PrintDebug("EventMonitor Receive: " +
                            eventInfo.eventData.callbackParam.featureId + " + " +
                            eventInfo.eventData.callbackParam.paramId.ToString("X"));
            // The null check skips the call when nothing is subscribed. Handlers run
            // synchronously, so the finish log prints only after they return and is skipped if one
            // throws.
            if( CallbackHandler != null )
                CallbackHandler(eventInfo);
            Util.PrintDebug("EventMonitor finish: " +
                            eventInfo.eventData.callbackParam.featureId + " + " +
                            eventInfo.eventData.callbackParam.paramId.ToString("X"));
        }
    }
}
