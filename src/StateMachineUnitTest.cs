/*
 * Drives two singleton state machines from a Unity component and logs each step to the console.
 * Start runs only the translate sequence, which sets Default, Translate and Default in turn. Each
 * log line there is written before the next SetState call, so it shows the state left by the
 * previous call. InitFB and Inverted run one sequence on the Facebook machine.
 */
using UnityEngine;
using StateMachine;

public class StateMachineUnitTest : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
		StartTranslateState();

	}

	void InitFB ()
	{
		Debug.Log("Init");
		//通用
		FacebookStateMachine.Instance.SetState (FacebookState.Init);

		Debug.Log ("InitCallbackForState");
		FacebookStateMachine.Instance.InitCallbackForState (FacebookState.FBComplete, FBComplete);

		Debug.Log ("FBFriendsComplete");
		FacebookStateMachine.Instance.SetState (FacebookState.FBFriendsComplete);

		Debug.Log ("FBMeComplete");
		FacebookStateMachine.Instance.SetState (FacebookState.FBMeComplete);

		Debug.Log ("Reset");
		FacebookStateMachine.Instance.Reset ();

		// Replays the same steps after Reset, but sets the two completion states in the opposite
		// order.
		Inverted();

	}


	void Inverted ()
	{
		Debug.Log("Init");
		//通用
		FacebookStateMachine.Instance.SetState (FacebookState.Init);

		Debug.Log ("InitCallbackForState");
		FacebookStateMachine.Instance.InitCallbackForState (FacebookState.FBComplete, FBComplete);

		Debug.Log ("FBMeComplete");
		FacebookStateMachine.Instance.SetState (FacebookState.FBMeComplete);

		Debug.Log ("FBFriendsComplete");
		FacebookStateMachine.Instance.SetState (FacebookState.FBFriendsComplete);

	}

	void FBComplete ()
	{
		Debug.Log ("FBComplete");
	}

	void StartTranslateState ()
	{
		// The label names the state about to be set, while CurState still holds the earlier state.
		Debug.Log ("TranslateStateDefault:" + TranslateObjectMachine.Instance.CurState);
		TranslateObjectMachine.Instance.SetState (TranslateState.Default);
		Debug.Log ("TranslateStateTranslate:" + TranslateObjectMachine.Instance.CurState);
		TranslateObjectMachine.Instance.SetState (TranslateState.Translate);
		Debug.Log ("TranslateStateDefault:" + TranslateObjectMachine.Instance.CurState);
		TranslateObjectMachine.Instance.SetState (TranslateState.Default);
		Debug.Log ("TranslateState:" + TranslateObjectMachine.Instance.CurState);

	}

}
