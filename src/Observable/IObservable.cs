/*
 * Contract for a subject that keeps observers and broadcasts unit events to them.
 */
namespace Observable
{
    public interface IObservable
    {
        void AddObserver(IObserver o);
        void RemoveObserver(IObserver o);
        void Notify(Unit unit, UnitEventType type);
    }
}
