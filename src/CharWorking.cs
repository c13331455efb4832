/*
 * Drives a character through resource-gathering jobs. An accepted resource becomes a
 * ResourceWorkAction that starts at once or waits in a queue while the character is busy. Starting
 * an action moves the character beside the resource, by walking on the same island or by being
 * placed on another one, and then runs a one-second coroutine that collects. When it ends, the
 * action is released and workFinished starts the next one. Initialize must run first, because
 * every step uses the components and original placement it caches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class CharWorking : MonoBehaviour
{
	public Replace replace;
	public ProgressBar progBar;
	public string[] WorkingAnimations;

	public int ID { get; protected set;}

	private bool _is_working = false;
	/// <summary>
	/// Setting this always resets the shared busy flag and raises WorkingEvent; setting it false
	/// also unbinds the character from its current resource.
	/// </summary>
	public bool IsWorking {
		get { return _is_working; }
		set {
			_is_working = value;
			if ( value == false ){
				curReplaceResID = string.Empty;
			}
			allSlavesAreBusy = false;
			var tempHandle = WorkingEvent;
			if (tempHandle != null)
				tempHandle(this, new WorkingEventArgs(){IsWorking = _is_working});
		}
	}

	public Unit Unit { get { return unit; } }

	public Queue<WorkAction> WorkingQueue { get { return workQueue; } }

	private Unit unit;
	private Animator animator;
	private SpriteRenderer spriteRend;
	string currentAnimation;
	private Island nativeIsland;
	private string tempLayerName;
	private int tempSortOrder;
	private Vector2 tempPosition;

    private Walk charWalk;
	private IEnumerator workCor;
	private ResourceWorkAction currentAction;

    public bool slave = false;
    private bool isStartWork = false;
    public string heroSID = "0";

	/// <summary>
	/// Holds the ID of the resource a slave is bound to; empty means the slave may take any
	/// resource.
	/// </summary>
	string curReplaceResID = string.Empty;

	private Queue<WorkAction> workQueue = new Queue<WorkAction>();
	private Dictionary<int ,int> resourceCapacity = new Dictionary<int, int>();

	public event System.EventHandler<WorkingEventArgs> WorkingEvent;

    static bool allSlavesAreBusy = false;


    public void Initialize(){
		spriteRend = GetComponent<SpriteRenderer>();
		unit = GetComponent<Unit>();
		ID = unit.GetComponent<Replace>().id;
		animator = GetComponent<Animator>();
		nativeIsland = replace.unitIsland;
		// The original sorting layer, sorting order and grid position are kept so Release can put
		// the character back after work on another island.
		tempLayerName = spriteRend.sortingLayerName;
		tempSortOrder = spriteRend.sortingOrder;
		tempPosition = replace.positionInGrid;
        charWalk = GetComponent<Walk>();
        if ( GetComponent<Worker>() != null ) slave = true;
        
        Hero hero = GetComponent<Hero>();
        if ( hero != null ) heroSID = hero.heroSID.ToString();
	}

    /// <summary>
    /// Cancels the current job and everything queued: the resource at the head of the queue is
    /// freed, coroutines stop, and the current action is released so it restores the character's
    /// placement.
    /// </summary>
    public void StopAllWorkActions()
    {
        IsWorking = false;
        progBar.SwitchBar(false);
        switchOffWorkingAnim();
        isStartWork = false;
        resourceCapacity.Clear();
        if (workQueue.Count > 0)
        {
            ResourceWorkAction action = workQueue.Peek() as ResourceWorkAction;
            if (action != null)
            {
                action.resource.IsHandling = false;
            }
        }
        workQueue.Clear();
        StopAllCoroutines();
        if (workCor != null)
        {
            replace.isStatic = false;
            workCor = null;
        }
        if (currentAction != null)
        {
            currentAction.Release();
        }
    }

	/// <summary>
	/// A non-hero (heroSID "0") matches only resources whose collector SID equals its unit SID. A
	/// hero matches "162" resources, matches "14" or "3" resources only when its unit SID is the
	/// same, and otherwise matches resources whose collector SID equals its hero SID.
	/// </summary>
	public bool IsResAppropriate(Resource resource){
		bool flag = false;
        if(heroSID == "0"){
            if(resource.CollectCharSid == unit.sid){flag = true;}
        }else{
            if(resource.CollectCharSid == "162"){
                flag = true;
            }else{
                if(resource.CollectCharSid == "14" || resource.CollectCharSid == "3"){
                    if(Unit.sid == resource.CollectCharSid){flag = true;}
                }else{
                    if(resource.CollectCharSid == heroSID){flag = true;}
                }
            }
        }
        return flag;
    }

    public void HandleResource(Resource resource){
		if(!IsResAppropriate(resource)){
			return;
		}
        handleResource(resource);
    }

	public void HandleResourceAnyway(Resource resource){
		handleResource(resource);
	}

	void handleResource(Resource resource){

		if(!resource.CanCollect(slave)) {
			return;
		}

		ResourceWorkAction action = new ResourceWorkAction(this, resource);

		bool isMyResource = false;

		if(!slave){
			isMyResource = true;
		} else {
			// A slave locks onto the first resource it accepts and refuses any other until
			// IsWorking is set false.
			if(curReplaceResID != string.Empty) {
				if(curReplaceResID == resource.replace.id.ToString()){
					isMyResource = true;
				} else {
					isMyResource = false;
				}
			} else {
				isMyResource = true;
				curReplaceResID = resource.replace.id.ToString();
			}
		}

		if(isMyResource){
			CreateResourceTextCount(resource);
			if(IsWorking) {
				workQueue.Enqueue(action);
			} else {
				action.Work();
			}
		} else {
			if(!allSlavesAreBusy && slave && WorkersManager.instance.numberFreeSlaves() == 0 ) {
				allSlavesAreBusy = true;
				Debug.LogError("AllSlavesAreBusyAtTheMoment");
				return;
			}
		}
	}

	/// <summary>
	/// Counts accepted collections per resource and passes the collected-so-far figure and the
	/// capacity to CreateHand. With capacity 5, the first call stores 4 and shows 1 of 5, and the
	/// next stores 3 and shows 2 of 5. The stored value is first lowered to a shrunken capacity and
	/// never drops below 0.
	/// </summary>
	void CreateResourceTextCount(Resource resource){
        if ( resourceCapacity.ContainsKey(resource.replace.id) ) {
			if(resourceCapacity[resource.replace.id] > resource.capacity) {
				resourceCapacity[resource.replace.id] = resource.capacity;
			}

            if ( resourceCapacity[resource.replace.id] > 0 )
                resourceCapacity[resource.replace.id]--;
        }
        else {
            resourceCapacity.Add( resource.replace.id, resource.capacity - 1 );
        }

		resource.CreateHand( resource.capacity - resourceCapacity[resource.replace.id], resource.capacity );
    }

	/// <summary>
	/// Runs queued actions until one starts. Work returns 0 when the action started, 1 when its
	/// resource is gone so the next action is tried, and 2 when the resource can't be collected,
	/// which drops the queue and the counts.
	/// </summary>
	void workFinished()
	{
		if (workQueue.Count > 0) {
			int result = 0;

			do 
			{								
				WorkAction action = workQueue.Dequeue();
				result = action.Work();

				if (result != 0) {
					switchOffWorkingAnim();
					action.Release();
				}

				if(result == 2) {
					resourceCapacity.Clear();
					workQueue.Clear();
					StopAllCoroutines();
					break;
				}
			}
			while(result == 1 && workQueue.Count > 0);

			if (result != 0) {
				IsWorking = false;
			}
		} else {
			IsWorking = false;
		}
	}

	string getAnimationName(Resource res)
	{
		string animName = string.Empty;

		switch(res.collectInstrument)
		{
		case Resource.CollectInstrument.Axe:
			animName = "Timber";
			break;
		case Resource.CollectInstrument.Pick:
			animName = "Mining";
			break;
		case Resource.CollectInstrument.Sickle:
			animName = "Cut";
			break;
		case Resource.CollectInstrument.Gather:
			animName = "Gather";
			break;
		}

		return animName;
	}

	void switchOffWorkingAnim()
	{
		foreach(var an in WorkingAnimations)
		{
			animator.SetBool(an, false);
		}
	}

	/// <summary>
	/// The progress bar fills over one second of frame time, then the resource is collected and the
	/// action released.
	/// </summary>
	IEnumerator working(Resource res, ResourceWorkAction workAction)
	{
		currentAnimation = getAnimationName(res);

		replace.isStatic = true;

		progBar.SwitchBar(true);

		animator.SetBool(currentAnimation, true);

		float jobTime = 1f;
		float time = 0f;

		while(time < jobTime)
		{
			progBar.SetProgress(time / jobTime);
			time += Time.deltaTime;
			yield return null;
		}

		// The tool animation stays on only when the next queued action works the same resource, so
		// back-to-back collections don't restart it.
		if (workQueue.Count == 0) {
			switchOffWorkingAnim();
		} else {
			var action = workQueue.Peek() as ResourceWorkAction;
			if (action != null) {
				if (action.resource != res) {
					switchOffWorkingAnim();
				}
			} else {
				switchOffWorkingAnim();				
			}
		}

		progBar.SwitchBar(false);
		this.GetComponent<Walk>().walkStoped = false;
		res.Collect(slave);
		// When the shared hand display belongs to this resource, its count is refreshed with the
		// collected-so-far figure.
		if(res.replace.id == Resource.resourceHand.replaceID){
			if (resourceCapacity.ContainsKey(res.replace.id)) {
				int cur = res.capacity - resourceCapacity[res.replace.id];
				Resource.resourceHand.UpdateCapacity(cur, res.capacity);
			}
		}

		yield return null;

		workAction.Release();

		replace.isStatic = false;

		workCor = null;
		workFinished();
	}

	class ResourceWorkAction : WorkAction 
	{
		public Resource resource;		
		CharWorking character;
		Replace resource_replace;
		Vector3 resultPos;

		public ResourceWorkAction(CharWorking character, Resource resource)
		{
			this.character = character;
			this.resource = resource;
		}

		/// <summary>
		/// Returns 1 for a missing resource, 2 when the resource can't be collected, and 0 after
		/// claiming it and heading to it. Slave status is read from a Worker component.
		/// </summary>
		public override int Work()
		{            
			bool isSlave = false;
            if(character.GetComponent<Worker>() != null) isSlave = true;
            
			if (resource == null) {
				return 1;
			}

			if (!resource.CanCollect(isSlave)){
				return 2;
			}

			resource_replace = resource.GetComponent<Replace>();
			resource.IsHandling = true;
            resource.CollectCharSid = character.heroSID;
			character.currentAction = this;

			CheckTransitionToWork();

			return 0;
		}

		void CheckTransitionToWork()
		{
			if (resource_replace != null) {
				// The work spot is one cell further on x and one cell lower on y, so (4,7) becomes
				// (5,6).
				var _resultPos = resource_replace.positionInGrid;
				_resultPos.x++;
				_resultPos.y--;
				resultPos = _resultPos;
				character.IsWorking = true;

				// On another island the character is placed at the spot and starts at once; on the
				// same island it walks there and waits for a walk state change.
				if (character.nativeIsland != resource_replace.unitIsland) {
					character.replace.SetToPosition(_resultPos, resource_replace.unitIsland);
					StartWork();
				} else {
                    Walk walk = character.GetComponent<Walk>();
                    if(walk != null) {
                        character.isStartWork = true;
                        character.GetComponent<Walk>().StopWalk();
                        walk.WalkedChangeState += CharWalk_WalkedChangeState;
                        walk.WalkTo(_resultPos);
                    }
				}
			}
		}

        void CharWalk_WalkedChangeState(object sender, WalkStateArgs e)
        {
            // NOTWALK means the walk ended, so work starts there; NOTFINDPATH places the character
            // at the spot instead. Either way the handler unsubscribes so it runs once.
            if(character.isStartWork) {
                if(e.curWalkState == WalkState.NOTWALK) {
                    Walk walk = character.GetComponent<Walk>();
                    walk.WalkedChangeState -= CharWalk_WalkedChangeState;
                    StartWork();
                } else if(e.curWalkState == WalkState.NOTFINDPATH) {
                    Walk walk = character.GetComponent<Walk>();
                    walk.WalkedChangeState -= CharWalk_WalkedChangeState;
                    character.replace.SetToPosition(resultPos, resource_replace.unitIsland);
                    StartWork();
                }
            } else {
                Walk walk = character.GetComponent<Walk>();
                walk.WalkedChangeState -= CharWalk_WalkedChangeState;
            }
        }

        void StartWork()
        {
            SpriteRenderer addon = character.spriteRend;
			// Raises the sorting order by 2 for the job; Release restores the saved order only
			// after work on another island.
			addon.sortingOrder += 2;

			if (character.transform.localScale.x != 1) {
				if (character.progBar.transform.localScale.x < 0) {

				}
			}

			character.workCor = character.working(resource, this);
			character.StartCoroutine(character.workCor);
        }

        /// <summary>
        /// Clears the current action if it is this one, unsubscribes from walk events, frees the
        /// resource and resets its collector SID. If the character was moved to another island, it
        /// also returns it to its saved island, position and sorting.
        /// </summary>
        public override void Release()
        {
			if (character.currentAction == this) {
				character.currentAction = null;
			}
			if (character.charWalk != null) {
				character.charWalk.WalkedChangeState -= CharWalk_WalkedChangeState;
			}
			resource.IsHandling = false;

            resource.ResetCollectCharSid();

			if (character.nativeIsland != character.replace.unitIsland) {
				character.spriteRend.sortingLayerName = character.tempLayerName;
				character.replace.SetToPosition(character.tempPosition, character.nativeIsland);
				character.spriteRend.sortingOrder = character.tempSortOrder;
			}
        }
    }
}

public class WorkingEventArgs : EventArgs
{
	public bool IsWorking { get; set; }
}
