// Stand-in for Corgi Engine's MoreMountains.CorgiEngine.CorgiEngineEvent: a game-wide event (pause,
// map, respawn...), delivered through MMEventManager.
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    public struct CorgiEngineEvent
    {
        public CorgiEngineEventTypes EventType;

        public CorgiEngineEvent(CorgiEngineEventTypes eventType) { EventType = eventType; }

        public static void Trigger(CorgiEngineEventTypes eventType) => MMEventManager.TriggerEvent(new CorgiEngineEvent(eventType));
    }
}
