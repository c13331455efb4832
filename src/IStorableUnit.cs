/// <summary>
/// Internal contract for units notified when moved to the store.
/// </summary>
interface IStorableUnit
{
    void OnMoveToStore();
}
