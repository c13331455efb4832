/*
 * Four states, with Disabled as the zero value that default(TranslateState) gives.
 */
namespace StateMachine
{
    public enum TranslateState
    {
        Disabled,
        FromShop,
        Default,
        Translate
    }
}
