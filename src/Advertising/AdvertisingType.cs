namespace Advertising
{
    public enum AdvertisingType
    {
        BIGSALE,        //big sale of 24 hours
        /// <summary>
        /// NULL is an ordinary member, 1; BIGSALE is the default.
        /// </summary>
        NULL
    };
}
