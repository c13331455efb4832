/*
 * Value kinds numbered from zero, so Int is 0, String 1 and Null 2.
 */
namespace SaveManagerNamespace
{
    public enum PrefsReturnType
    {
        Int,
        String,
        Null
    }
}
