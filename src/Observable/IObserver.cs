/*
 * Contract for a listener that handles unit events and reports which event types it subscribes to.
 */
using System.Collections.Generic;

namespace Observable
{
    public interface IObserver
    {
        void HandleEvent(Unit unit, UnitEventType type);
        IList<UnitEventType> GetListForSubscribe();
        bool CheckForSkip(Unit unit, UnitEventType type);
    }
}
