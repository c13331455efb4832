/*
 * Action kinds numbered from one: Craft is 1, so Null is 6.
 */
namespace SearchUnit
{
    public enum ActionEnum : int
    {
            Craft = 1,
            Collect,
            Boost,
            Upgrade,
            Default,
            Null
    }
}
