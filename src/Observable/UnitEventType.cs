/*
 * Kinds of unit event, with the explicit values zero and one.
 */
namespace Observable
{
    public enum UnitEventType
    {
        StartProduct = 0,
        FinishProduct = 1,
    }
}
