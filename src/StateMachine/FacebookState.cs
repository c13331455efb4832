/*
 * Connection progress states, numbered from zero, from Disabled to FBComplete.
 */
namespace StateMachine
{
    public enum FacebookState
    {
        Disabled,
        Init,
        FBMeComplete,
        FBFriendsComplete,
        FBComplete
    }
}
