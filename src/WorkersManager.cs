/*
 * Assigns clicked resources to worker characters and tracks slave workers. A singleton set in
 * Awake; its Start coroutine waits a frame, builds workersList from UserController.heros and
 * slaveList from UserController.slaves, initializes each CharWorking, enters it in priorTable by
 * ID, raises initSlaves and subscribes to resource clicks. Clicks on unblocked resources go to
 * every worker's HandleResource, and slave working changes are re-raised as changeSlaveState.
 * Before Start finishes, both slave counts return 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.SceneManagement;
using System;

public class WorkersManager : MonoBehaviour {
    private List<CharWorking> workersList;
    private List<CharWorking> slaveList;

    public int numberFreeSlaves() {
        int result = 0;
        if (slaveList != null) {
            for (int i = 0; i < slaveList.Count; i++) {
                if (!slaveList[i].IsWorking) {
                    result++;
                }
            }
        }
        return result;
    }

    public int numberAllSlaves() {
        if (slaveList != null) {
            return slaveList.Count;
        }
        return 0;
    }

    #region WORKER_TABLE

    /// <summary>
    /// Score of one worker for the resource being assigned; getChar4Work rebuilds it on each call.
    /// </summary>
    private class PriorityCharWork {
        public CharWorking charWork;
        public int priority;
    }
    /// <summary>
    /// Maps a resource's replace id to the worker assigned to it, one worker per resource.
    /// </summary>
    private Dictionary<int, CharWorking> resourceWorker = new Dictionary<int, CharWorking>();
    private Dictionary<int, PriorityCharWork> priorTable = new Dictionary<int, PriorityCharWork>();

    /// <summary>
    /// Only slaves get the handler that re-raises changeSlaveState. A duplicate ID is logged, and
    /// that worker stays in the list but not in priorTable.
    /// </summary>
    private void initWorkerList(Dictionary<int, Hero> dic, List<CharWorking> list, bool slave = false) {
        foreach (var hero in dic) {
            var cw = hero.Value.GetComponent<CharWorking>();

            if (cw != null) {
                if (slave) {
                    cw.WorkingEvent += Cw_WorkingEvent;
                }
                cw.Initialize();
                list.Add(cw);
                //TABLE
                if (!priorTable.ContainsKey(cw.ID)) {
                    priorTable.Add(cw.ID, new PriorityCharWork { charWork = cw, priority = 0 });
                } else {
                    Debug.LogError("Раб с replace ID \"" + cw.ID + "\" уже существует!!!");
                }

            }
        }
    }

    private void Cw_WorkingEvent(object sender, WorkingEventArgs e) {
        var handler = changeSlaveState;
        if (handler != null) {
            handler(this, EventArgs.Empty);
        }
    }

    //public
    public event EventHandler<EventArgs> initSlaves;
    public event EventHandler<EventArgs> changeSlaveState;

    //Table Priority
    private void removeCharFromTable(CharWorking charWork) {
        // Removes the first entry held by this worker; the break is needed because removing from a
        // dictionary during foreach invalidates its enumerator.
        foreach (var res_cw in resourceWorker) {
            if (charWork.ID == res_cw.Value.ID) {
                resourceWorker.Remove(res_cw.Key);
                break;
            }
        }
    }

    private bool isResourceHandligBy(CharWorking charWork, Resource resource) {
        bool result = false;
        if (resourceWorker.ContainsKey(resource.replace.id)) {
            CharWorking cw = resourceWorker[resource.replace.id];
            if (cw == charWork) {
                result = true;
            }
        }
        return result;
    }

    /// <summary>
    /// Orders workers by WorkingQueue length, shortest first.
    /// </summary>
    class WorkersSort : IComparer<CharWorking> {
        public int Compare(CharWorking x, CharWorking y) {
            var result = 0;
            if (x.WorkingQueue.Count < y.WorkingQueue.Count)
                result = -1;
            else if (x.WorkingQueue.Count > y.WorkingQueue.Count)
                result = 1;
            return result;
        }
    }

    /// <summary>
    /// The first assignment for a resource wins; later calls for the same id change nothing.
    /// </summary>
    private void putChar2Work(CharWorking charWork, Resource res) {
        if (!resourceWorker.ContainsKey(res.replace.id)) {
            resourceWorker.Add(res.replace.id, charWork);
        }
    }

    /// <summary>
    /// An assigned worker is reused; otherwise each entry scores 1 if IsResAppropriate, minus its
    /// queue length, and the highest wins, the earliest on ties. Example: A suitable with queue 0
    /// scores 1, B suitable with queue 2 scores -1, C unsuitable with queue 0 scores 0, so A is
    /// chosen.
    /// </summary>
    private CharWorking getChar4Work(Resource resource) {
        if (resourceWorker.ContainsKey(resource.replace.id)) {
            CharWorking cw = resourceWorker[resource.replace.id];
            return cw;
        }

        //TABLE
        //Init priority
        foreach (var pcw in priorTable) {
            pcw.Value.priority = 0;
        }
        //Add priority from Right answear
        foreach (var pcw in priorTable.Values) {
            if (pcw.charWork.IsResAppropriate(resource)) {
                pcw.priority++;
            }
        }
        //Add priority form WorkingQueue
        foreach (var pcw in priorTable.Values) {
            pcw.priority -= pcw.charWork.WorkingQueue.Count;
        }
        //Prior selection
        var max = priorTable.Values.GetEnumerator();
        max.MoveNext();
        var item_max = max.Current;
        foreach (var pcw in priorTable.Values) {
            if (pcw.priority > item_max.priority) {
                item_max = pcw;
            }
        }
        return item_max.charWork;
    }

    #endregion

    #region INTERFACE

    private static WorkersManager _instance;
    public static WorkersManager instance {
        get { return _instance; }
    }

    void Awake() {
        _instance = this;
    }

    // Use this for initialization
    IEnumerator Start() {
        // Runs after the first frame ends; with no heroes listed it waits one more frame, then
        // builds the lists either way.
        yield return new WaitForEndOfFrame();

        if (UserController.instance.heros.Count == 0) {
            yield return null;
        }

        workersList = new List<CharWorking>();
        slaveList = new List<CharWorking>();

        initWorkerList(UserController.instance.heros, workersList);
        initWorkerList(UserController.instance.slaves, slaveList, true);

        var handler = initSlaves;
        if (handler != null) {
            handler(this, EventArgs.Empty);
        }

        UserController.instance.UserClickResource += handle_res_click;

        // A worker that stops working is freed from its resource assignment; each lambda captures
        // its own worker.
        foreach (var cw in workersList) {
            var cw_copy = cw;
            cw_copy.WorkingEvent += (object o, WorkingEventArgs e) => {
                if (!e.IsWorking) {
                    removeCharFromTable(cw_copy);
                }
            };
        }
    }

    /// <summary>
    /// Every worker is offered the clicked resource unless it is blocked, in every world state.
    /// </summary>
    private void handle_res_click(object sender, UserClickResourceEventArgs e) {
        if (WorldManager.instance.worldState == WorldState.TREASURE_WORLD || WorldManager.instance.worldState == WorldState.FRIEND_WORLD) {
            foreach (var cw in workersList) {
                if (!e.resource.IsBlocked) {
                    cw.HandleResource(e.resource);
                }

            }
        } else {
            foreach (var cw in workersList) {
                if (!e.resource.IsBlocked) {
                    cw.HandleResource(e.resource);
                }

            }
        }
    }


    #endregion
}
