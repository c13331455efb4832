using System.Collections.Generic;

namespace StateMachine
{
    /// <summary>
    /// The sign-in to the social network: Init, then the player's profile (FBMeComplete) and the
    /// friends list (FBFriendsComplete) arrive in either order; once both have arrived the machine
    /// moves on to FBComplete. A callback set for a state runs each time the machine enters it.
    /// </summary>
    public class FacebookStateMachine : IStateMachine<FacebookState>
    {
        private static readonly FacebookStateMachine instance = new FacebookStateMachine();

        private readonly Dictionary<FacebookState, StateCallback> callbacks = new Dictionary<FacebookState, StateCallback>();
        private bool meComplete;
        private bool friendsComplete;

        public static FacebookStateMachine Instance
        {
            get { return instance; }
        }

        public FacebookState CurState { get; set; }

        public void InitCallbackForState(FacebookState state, StateCallback callback)
        {
            callbacks[state] = callback;
        }

        public void SetState(FacebookState state)
        {
            switch (state)
            {
                case FacebookState.Disabled:
                case FacebookState.Init:
                    meComplete = false;
                    friendsComplete = false;
                    break;
                case FacebookState.FBMeComplete:
                    meComplete = true;
                    break;
                case FacebookState.FBFriendsComplete:
                    friendsComplete = true;
                    break;
            }
            Enter(state);
            // The second of the two answers completes the sign-in.
            if (state != FacebookState.FBComplete && meComplete && friendsComplete)
                Enter(FacebookState.FBComplete);
        }

        /// <summary>
        /// Back to Disabled; the callbacks are dropped too.
        /// </summary>
        public void Reset()
        {
            meComplete = false;
            friendsComplete = false;
            callbacks.Clear();
            CurState = FacebookState.Disabled;
        }

        private void Enter(FacebookState state)
        {
            CurState = state;
            StateCallback callback;
            if (callbacks.TryGetValue(state, out callback) && callback != null)
                callback();
        }
    }
}
