/*
 * Moves a unit across its island's grid along paths from the parent Island's aStar search.
 * StartWalk picks a random free cell near walkCenter, and WalkTo and WalkToBool target a given
 * cell; each stores the path, sets IsWalked and primes t at 1. Update then lerps the parent
 * transform between successive nodes, moves the unit's grid registration, chooses walk animations
 * and facing, and when the path runs out fires WalkEnded once and drops its subscribers. Between
 * walks it counts down to random rest animations.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WalkStateArgs : EventArgs {
  public WalkState curWalkState;
}

public class Walk : MonoBehaviour {
  public int radius = 5;
  public float walkSpeed = 2f;
  /// <summary>
  /// Highest rest animation index; Update picks a random value from 1 through this number
  /// inclusive.
  /// </summary>
  public int numberOfRestAnimation;

  public event EventHandler<WalkStateArgs> WalkedChangeState;
  public delegate void WalkEndDelegate();
  public event WalkEndDelegate WalkEnded;

  private bool isWalked;
  public bool IsWalked {
    get {
      return isWalked;
    }
    // Every assignment raises WalkedChangeState, even when the value is unchanged: THRUSTCONTROL
    // when true, NOTWALK (the walk is over, what CharWorking waits for) when false.
    set {
      isWalked = value;
      WalkState _curWalkState = WalkState.NULL;
      _curWalkState = value ? WalkState.THRUSTCONTROL : WalkState.NOTWALK;
      handlerChangeState(_curWalkState);
    }
  }

  /// <summary>
  /// When true, Update returns at once, so neither movement nor the rest countdown advances.
  /// </summary>
  public bool NoWalk = false;
  /// <summary>
  /// Set by StopWalk and cleared by StartWalk; the wander coroutines in WalkenGolden and Worker
  /// skip StartWalk while it is true.
  /// </summary>
  public bool walkStoped = false;

  private Island unitIsland;
  private Transform parentTransform;

  public Replace thisReplace = null;
  private SpriteRenderer sprite;
  public Vector3 tempScale = Vector3.zero;
  /// <summary>
  /// Remaining route; its first node is the cell being left, and Update removes nodes as it reaches
  /// them.
  /// </summary>
  private LinkedList<MyPathNode> path = null;
  private float t;
  public Vector2 walkCenter;

  private Vector2 startPosotion;
  private Vector2 finishPosition;
  private Vector2 restAnimationPeriod = new Vector2(5, 10);
  private bool facingLeft = false;
  private bool turnedFace = false;
  public bool noRest = false;
  private float timeToRest = 0f;
  private Animator animator;
  public Vector2 startSearch;
  public Vector2 endSearch;
  private int StartLimit = 3;
  private int FinishLimit = 3;
  private int PathLength;

  public LinkedList<MyPathNode> GetPath() {
    return path;
  }

  /// <summary>
  /// Update moves the cached parent transform, not this object; setting IsWalked here raises
  /// NOTWALK to any handler already attached.
  /// </summary>
  private void Start() {
    animator = GetComponent<Animator>();
    facingLeft = true;
    turnedFace = true;
    path = new LinkedList<MyPathNode>();
    sprite = GetComponent<SpriteRenderer>();
    thisReplace = GetComponent<Replace>();

    IsWalked = false;
    parentTransform = transform.parent.transform;
    unitIsland = GetComponent<Replace>().unitIsland;
    timeToRest = UnityEngine.Random.Range(5f, 10f);
  }

  private bool checkPath(Vector3 startPath, Vector3 endPath) {
    LinkedList<MyPathNode> pathToDiff = GetComponentInParent<Island>().aStar.Search(startPath, endPath, null);

    if (pathToDiff != null) {
      return true;
    }

    return false;
  }

  private void handlerChangeState(WalkState walkState) {
    EventHandler<WalkStateArgs> changeState = WalkedChangeState;
    if (changeState != null) {
      changeState(this, new WalkStateArgs() { curWalkState = walkState });
    }
  }

  void Update() {
    if (NoWalk) {
      return;
    }
    if (timeToRest <= 0 && !noRest) {
      timeToRest = UnityEngine.Random.Range(restAnimationPeriod.x, restAnimationPeriod.y);
      animator.SetInteger("NumberOfRestAnimation", UnityEngine.Random.Range(1, numberOfRestAnimation + 1));
    }

    // The rest countdown only runs while idle; during a walk it keeps its value.
    if (!IsWalked) {
      timeToRest -= Time.deltaTime;
      return;
    }

    // A node boundary: register the unit on the reached cell, then aim at the next node or finish.
    if (t >= 1.0f) {
      t = 0.0f;
      if (path == null) {
        Debug.LogError("StopWalking");
        IsWalked = false;
        animator.ResetTrigger("WalkBack");
        animator.ResetTrigger("WalkFace");
        animator.SetTrigger("StopWalk");
        return;
      }
      MyPathNode node = path.First.Value;
      // SetObjectToGrid clears the cell at the old positionInGrid, so positionInGrid may only be
      // moved to the new cell after this call.
      SetObjectToGrid(new Vector2(node.X, node.Y), false);
      thisReplace.positionInGrid = new Vector2(node.X, node.Y);
      // If the next node is more than one cell away on either axis, SetAlphaColor(true) is applied
      // for that move, otherwise false.
      if (path.Count > 1 && (Math.Abs(node.X - path.First.Next.Value.X) > 1 || Math.Abs(node.Y - path.First.Next.Value.Y) > 1)) {
        if (this.GetComponent<Unit>() != null) {
          this.GetComponent<Unit>().SetAlphaColor(true);
        }
      } else {
        if (this.GetComponent<Unit>() != null) {
          this.GetComponent<Unit>().SetAlphaColor(false);
        }
      }
      // Depth is recomputed from the new grid position; a first child with a SpriteRenderer is
      // kept one order above the unit.
      sprite.sortingOrder = thisReplace.CalculateUnitDepth();
      if (transform.childCount > 0) {
        if (transform.GetChild(0).GetComponent<SpriteRenderer>()) {
          transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = thisReplace.CalculateUnitDepth() + 1;
        }
      }
      startPosotion = ConvertToUnityDimention(new Vector2(node.X, node.Y));
      path.RemoveFirst();


      if (path.Last != null) {
        node = path.First.Value;
        finishPosition = ConvertToUnityDimention(new Vector2(node.X, node.Y));
        // A target with larger y plays WalkBack, otherwise WalkFace; the opposing triggers are
        // reset first.
        if (startPosotion.y < finishPosition.y) {
          animator.ResetTrigger("WalkFace");
          animator.ResetTrigger("StopWalk");
          animator.Play("WalkBack");
          animator.SetTrigger("WalkBack");
        }
        else {
          animator.ResetTrigger("StopWalk");
          animator.ResetTrigger("WalkBack");
          animator.Play("WalkFace");
          animator.SetTrigger("WalkFace");
        }
        if (startPosotion.x < finishPosition.x) {
          Flip(true, false);
        }
        else if (startPosotion.x > finishPosition.x) {
          Flip(true, true);
        }
      }
      else {
        // WalkEnded is called once, then every handler listed at that moment is removed, so each
        // subscription lasts for a single walk.
        if (WalkEnded != null && WalkEnded.GetInvocationList() != null)
        {
            WalkEnded();
            
            if (WalkEnded != null && WalkEnded.GetInvocationList() != null)
            {
                Delegate[] delagates = WalkEnded.GetInvocationList();

                for (int i = 0; i < delagates.Length; i++)
                {
                    Debug.Log("unsubscribe");
                    WalkEnded -= (WalkEndDelegate)delagates[i];
                }
            }
        }
        IsWalked = false;
        animator.ResetTrigger("WalkBack");
        animator.ResetTrigger("WalkFace");
        animator.SetTrigger("StopWalk");
        return;
      }
    }


    // With walkSpeed 2, t goes from 0 to 1 in 0.5 s, so each cell takes half a second; Mathf.Lerp
    // clamps any overshoot to the target.
    t += Time.deltaTime * walkSpeed;
    parentTransform.localPosition = new Vector3(Mathf.Lerp(startPosotion.x, finishPosition.x, t), Mathf.Lerp(startPosotion.y, finishPosition.y, t), parentTransform.localPosition.z);
  }

  /// <summary>
  /// Picks a random wander target around walkCenter and starts walking there.
  /// </summary>
  public void StartWalk() {
    if (unitIsland == null) {
      unitIsland = GetComponent<Replace>().unitIsland;
    }

    try {
      walkStoped = false;
      int cells = unitIsland.cells;
      int rows = unitIsland.rows;
      List<Vector2> possibleTarget = new List<Vector2>();
      // Window is radius cells around walkCenter, clipped to the grid. Example: center (3,10),
      // radius 5, 12 rows: x runs from -2, replaced by 2, to 8; y from 5 to 15, cut to 11.
      int startPositionX = (int)walkCenter.x - radius;
      int startPositionY = (int)walkCenter.y - radius;
      if (startPositionX <= 0) {
        startPositionX = 2;
      }
      if (startPositionY <= 0) {
        startPositionY = 2;
      }
      int finishPositionX = (int)walkCenter.x + radius;
      int finishPositionY = (int)walkCenter.y + radius;
      if (finishPositionX >= cells) {
        finishPositionX = cells - 1;
      }
      if (finishPositionY >= rows) {
        finishPositionY = rows - 1;
      }
      for (int i = startPositionX; i <= finishPositionX; i++) {
        for (int j = startPositionY; j <= finishPositionY; j++) {
          if (unitIsland.grid[i, j] != null) {
            Vector2 point = new Vector2(i, j);
            bool isCurPoint = thisReplace.positionInGrid == point; // say the system that our position is not suiatble
            bool isEntrance = unitIsland.grid[i, j].zoneId == 0; // keep our hero inside the island in the domain
            // Candidates exclude walls, the unit's current cell and cells of zone 0.
            if (!unitIsland.grid[i, j].isWall && !isCurPoint && !isEntrance) {
              possibleTarget.Add(point);
            }
          }
        }
      }

      int target = UnityEngine.Random.Range(0, possibleTarget.Count);
      var startPoint = new Vector2(thisReplace.positionInGrid.x, thisReplace.positionInGrid.y);
      // With one or no candidates the target is the unit's own cell.
      var endPoint = possibleTarget.Count > 1 ? new Vector2(possibleTarget[target].x, possibleTarget[target].y) : new Vector2(thisReplace.positionInGrid.x, thisReplace.positionInGrid.y);
      if (GetComponentInParent<Island>() == null || GetComponentInParent<Island>().aStar == null) {
        Debug.LogError("NO ISLAND " + (GetComponentInParent<Island>() == null) + " " + (GetComponentInParent<Island>().aStar == null));
        return;
      }
      path = GetComponentInParent<Island>().aStar.Search(startPoint, endPoint, null);
      if (path != null) {
        IsWalked = true;
        // t at 1 makes the first Update treat the start cell as reached and turn toward the second
        // node.
        t = 1.0f;
      }
    } catch (Exception e) {
      Debug.LogError("(catch)Walk: " + e);
      StopWalk();
    }
  }

  /// <summary>
  /// On no path, path becomes null, IsWalked keeps its value and NOTFINDPATH is raised.
  /// </summary>
  public void WalkTo(Vector2 gridPosition) {
    var startPoint = new Vector2(thisReplace.positionInGrid.x, thisReplace.positionInGrid.y);
    var endPoint = new Vector2(gridPosition.x, gridPosition.y);

    path = GetComponentInParent<Island>().aStar.Search(startPoint, endPoint, null);
    if (path != null) {
      IsWalked = true;
      t = 1.0f;
    }
    else {
      Debug.LogError("No PAth!");
      handlerChangeState(WalkState.NOTFINDPATH);
    }

  }
  /// <summary>
  /// Like WalkTo, but stores the endpoints in startSearch and endSearch, records the path length
  /// and returns whether a path was found.
  /// </summary>
  public bool WalkToBool(Vector2 gridPosition) {
    if (thisReplace == null) {
      thisReplace = GetComponent<Replace>();
    }
    startSearch = new Vector2(thisReplace.positionInGrid.x, thisReplace.positionInGrid.y);
    endSearch = new Vector2(gridPosition.x, gridPosition.y);
    if (GetComponentInParent<Island>() == null || GetComponentInParent<Island>().aStar == null) {
      return false;
    }
    path = GetComponentInParent<Island>().aStar.Search(startSearch, endSearch, null);
    if (path != null) {
      IsWalked = true;
      t = 1.0f;
      PathLength = path.Count;
      return true;
    }
    PaiLogger.AddLog("No PAth! " + startSearch.ToString() + " " + endSearch.ToString());
    return false;
  }

  public void WalkToAndStay(Vector2 gridPosition) {
    if (WorldManager.instance.worldState == WorldState.TUTORIAL)
      return;
    Replace rep = GetComponent<Replace>();

    if (rep != null) {
      WalkTo(gridPosition);
    }
    else {
      Debug.LogError("Replace is missing");
      return;
    }
  }

  /// <summary>
  /// Ends any walk at once: WalkEnded handlers are removed without being called, walkStoped is set
  /// and the Animator gets StopWalk.
  /// </summary>
  public void StopWalk() {
    if (WalkEnded != null)
    {
        foreach (var s in WalkEnded.GetInvocationList())
        {
            WalkEnded -= (WalkEndDelegate)s;
        }
    }
    if (animator == null) {
      animator = GetComponent<Animator>();
    }
    walkStoped = true;
    IsWalked = false;
    animator.ResetTrigger("WalkBack");
    animator.ResetTrigger("WalkFace");
    animator.SetTrigger("StopWalk");
    try {
      path.Clear();
    } catch { }
  }

  /// <summary>
  /// facingLeft toggles on every call, whatever direction is passed to Replace.ScaleX.
  /// </summary>
  public void Flip(bool needCustomRotate = false, bool right = false) {
    facingLeft = !facingLeft;
    if (needCustomRotate) {
      Replace.ScaleX(transform, right);
    }
    else {
      Replace.ScaleX(transform, false);
    }

  }

  private void ResetRestAnimation() {
    animator.SetInteger("NumberOfRestAnimation", 0);
  }

  /// <summary>
  /// Maps a cell to local isometric coordinates. Example: cell (2,4) gives x = (4-2)*0.44175/2 =
  /// 0.44175, y = (4+2)*0.24225/2 = 0.72675, returned as (-0.44175, -0.72675).
  /// </summary>
  private Vector2 ConvertToUnityDimention(Vector2 position) {
    float xCoordinate;
    float yCoordinate = 0;
    xCoordinate = ((int)(Mathf.Abs(position.y)) - (int)Mathf.Abs(position.x)) * 0.44175f / 2f;
    yCoordinate = ((int)(Mathf.Abs(position.y)) + (int)Mathf.Abs(position.x)) * 0.24225f / 2f;
    return new Vector2(-xCoordinate, -yCoordinate);
  }

  /// <summary>
  /// Scans a square of radius cells from curTarget toward lower coordinates when up is true, higher
  /// otherwise. Example: curTarget (10,10), radius 3, up: cells are checked from (10,10) down to
  /// (7,7).
  /// </summary>
  public Vector2 FindEmptySpace(bool up, Vector2 curTarget, int radius) {
    int randomRadius = 0;
    int intDir = up ? -1 : 1;
    int x = (int)curTarget.x + intDir * radius;
    int y = (int)curTarget.y + intDir * radius;
    if (x < 0) {
      x = 0;
    }
    if (y < 0) {
      y = 0;
    }
    if (x >= unitIsland.cells) {
      x = unitIsland.cells - 1;
    }
    if (y >= unitIsland.rows) {
      y = unitIsland.rows - 1;
    }

    Vector2 beginPosition = new Vector2(x, y);
    if (!up) {
      var tempVector = curTarget;
      curTarget = beginPosition;
      beginPosition = tempVector;
    }
    curTarget = new Vector2(curTarget.x + intDir * randomRadius, curTarget.y + intDir * randomRadius);
    beginPosition = new Vector2(beginPosition.x + intDir * randomRadius, beginPosition.y + intDir * randomRadius);
    Vector2 vectorFromCycle = GetVectorFromCycle(beginPosition, curTarget, up);
    return vectorFromCycle;
  }

  /// <summary>
  /// Returns the first existing non-wall cell, scanning x then y upward from beginPos when up is
  /// false, downward from endPos when true.
  /// </summary>
  public Vector2 GetVectorFromCycle(Vector2 beginPos, Vector2 endPos, bool up) {
    if (!up) {
      for (int i = (int)beginPos.x; i <= endPos.x; i++) {
        for (int j = (int)beginPos.y; j <= endPos.y; j++) {
          if (unitIsland != null && unitIsland.grid[i, j] != null && !unitIsland.grid[i, j].isWall) {
            return new Vector2(i, j);
          }
        }
      }
    }
    else {
      for (int i = (int)endPos.x; i >= beginPos.x; i--) {
        for (int j = (int)endPos.y; j >= beginPos.y; j--) {
          if (unitIsland != null && unitIsland.grid[i, j] != null && !unitIsland.grid[i, j].isWall) {
            return new Vector2(i, j);
          }
        }
      }
    }

    // Reached when nothing qualifies or unitIsland is null; the result equals cell (0,0).
    return Vector2.zero;
  }

  //send the object to the new location and writes assign a new house, 
  //if param save - true, keeps in memory the old position of the object, forms the grid for 
  //another occupant in this place and return back the old position
  public void SetObjectToGrid(Vector2 targetPosition, bool save) {
    Replace replace = GetComponent<Replace>();
    if (replace != null) {
      Vector2 sourcePosition = replace.positionInGrid;
      clearNode();

      int x = (int)targetPosition.x;
      int y = (int)targetPosition.y;
      var unit = GetComponent<Unit>();
      // The unit is added only if not already listed, so repeated calls don't duplicate it.
      if (!unitIsland.grid[x, y].obj.Contains(unit)) {
        unitIsland.grid[x, y].obj.Add(unit);
      }

      unitIsland.grid[x, y].isWall = false;
      if (save) {
        replace.positionInGrid = sourcePosition;
      }

    } else {
      Debug.LogError("ERROR_WITH_REPLACE:NULL_REFERENCE");
    }
  }

  /// <summary>
  /// Removes this unit from the object list of the cell at positionInGrid, loading unitIsland from
  /// Replace if not yet cached.
  /// </summary>
  public void clearNode() {
    if (unitIsland == null) {
      unitIsland = GetComponent<Replace>().unitIsland;
    }

    Replace replace = GetComponent<Replace>();
    if (replace != null) {
      Vector2 sourcePosition = replace.positionInGrid;
      int x = (int)sourcePosition.x;
      int y = (int)sourcePosition.y;
      var unit = GetComponent<Unit>();
      if (unitIsland.grid[x, y].obj.Contains(unit)) {
        unitIsland.grid[x, y].obj.Remove(unit);
      }
    } else {
      Debug.LogError("ERROR_WITH_REPLACE:NULL_REFERENCE");
    }

  }

}
