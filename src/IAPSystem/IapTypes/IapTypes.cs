/*
 * Declares fixed sets of purchase identifiers grouped by kind: coins, gems, actions and big sales.
 * Each public static field is an IapType built from whatever IapExtensions.GetPropName returns for
 * a lambda naming that same field. The static initializers of each class run in textual order the
 * first time that class is used. No field depends on any other, so the order within a class does
 * not change the values.
 */
using System.Linq.Expressions;
using IAPSystem;

namespace IAPSystem.IapTypes
{
    /// <summary>
    /// Coin purchase types, listed by the amount in each field name, from 2 to 100.
    /// </summary>
    public static class IapCoinsTypes
    {
        /// <summary>
        /// The lambda refers to the field that is still being initialized, so the field holds null
        /// at this moment. Only the lambda itself is passed to GetPropName, not the field's value.
        /// The same pattern repeats for every field below, so a new entry must name itself in its
        /// own lambda.
        /// </summary>
        public static IapType Coins2 = new IapType(IapExtensions.GetPropName(() => Coins2));
        public static IapType Coins3 = new IapType(IapExtensions.GetPropName(() => Coins3));
        public static IapType Coins5 = new IapType(IapExtensions.GetPropName(() => Coins5));       
        public static IapType Coins10 = new IapType(IapExtensions.GetPropName(() => Coins10));      
        public static IapType Coins20 = new IapType(IapExtensions.GetPropName(() => Coins20));      
        public static IapType Coins50 = new IapType(IapExtensions.GetPropName(() => Coins50));        
        public static IapType Coins100 = new IapType(IapExtensions.GetPropName(() => Coins100));
    }

    /// <summary>
    /// Gem purchase types, from 3 to 100.
    /// </summary>
    public static class IapGemsTypes
    {
        public static IapType Gems3 = new IapType(IapExtensions.GetPropName(() => Gems3));
        public static IapType Gems5 = new IapType(IapExtensions.GetPropName(() => Gems5));        
        public static IapType Gems10 = new IapType(IapExtensions.GetPropName(() => Gems10));       
        public static IapType Gems20 = new IapType(IapExtensions.GetPropName(() => Gems20));       
        public static IapType Gems50 = new IapType(IapExtensions.GetPropName(() => Gems50));       
        public static IapType Gems100 = new IapType(IapExtensions.GetPropName(() => Gems100));
    }

    /// <summary>
    /// Action purchase types, from 1 to 20.
    /// </summary>
    public static class IapActionsTypes
    {
        public static IapType Actions1 = new IapType(IapExtensions.GetPropName(() => Actions1));
        public static IapType Actions2 = new IapType(IapExtensions.GetPropName(() => Actions2));        
        public static IapType Actions3 = new IapType(IapExtensions.GetPropName(() => Actions3));       
        public static IapType Actions5 = new IapType(IapExtensions.GetPropName(() => Actions5));       
        public static IapType Actions10 = new IapType(IapExtensions.GetPropName(() => Actions10));       
        public static IapType Actions15 = new IapType(IapExtensions.GetPropName(() => Actions15));        
        public static IapType Actions20 = new IapType(IapExtensions.GetPropName(() => Actions20));
    }

    /// <summary>
    /// Big-sale purchase types, from 2 to 100.
    /// </summary>
    public static class IapBigSalesTypes
    {
        public static IapType BigSale2 = new IapType(IapExtensions.GetPropName(() => BigSale2));
        public static IapType BigSale5 = new IapType(IapExtensions.GetPropName(() => BigSale5));        
        public static IapType BigSale8 = new IapType(IapExtensions.GetPropName(() => BigSale8));        
        public static IapType BigSale10 = new IapType(IapExtensions.GetPropName(() => BigSale10));       
        public static IapType BigSale15 = new IapType(IapExtensions.GetPropName(() => BigSale15));       
        public static IapType BigSale20 = new IapType(IapExtensions.GetPropName(() => BigSale20));        
        public static IapType BigSale35 = new IapType(IapExtensions.GetPropName(() => BigSale35));        
        public static IapType BigSale50 = new IapType(IapExtensions.GetPropName(() => BigSale50));        
        public static IapType BigSale70 = new IapType(IapExtensions.GetPropName(() => BigSale70));        
        public static IapType BigSale100 = new IapType(IapExtensions.GetPropName(() => BigSale100));
    }
}
