/*
 * Contracts for units that react to pushed product triggers, and for products that start and then
 * finish, either normally or accelerated.
 */
namespace EventDrivenCore
{
    public interface IEventDrivenUnit
    {
        void Push(PushTriggers pushType);
    }

    public enum PushTriggers
    {
        None,
        StartProduct,
        FinishProduct
    }

    public interface IProduct
    {
        void StartProduct();
        void FinishProduct(bool wasAccelerated);
    }
}
