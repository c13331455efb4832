/*
 * Applies highlight materials to map resources through a replaceable state object, reached via the
 * static Instance that Awake sets. Public calls forward to the current state, which Awake makes a
 * SimpleRState. The timed overload lights a resource through the state, waits, then calls
 * Highlight(false) on the resource directly.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResourceHighlight : MonoBehaviour {
    public Material GeneralLight;
    public Material SingleLight;
    public Material Transparancy;
    public Material BuidingOutLine;

    /// <summary>
    /// Null until an Awake has run; holds whichever instance woke last.
    /// </summary>
    public static ResourceHighlight Instance { get; private set; }
    private RState rstate;

	void Awake() {
		Instance = this;
        rstate = new SimpleRState(this);
    }

    public void HighlightSingle(bool light, Resource resource) {
        rstate.HighlightSingle(light, resource);
    }

    /// <summary>
    /// The coroutine runs on the resource, so it stops if that resource's object is disabled or
    /// destroyed before the time is up.
    /// </summary>
    public void HighlightSingle(Resource resource, float time) {
        resource.StartCoroutine(highlight_time(resource, time));
    }

    public void HighlightAll(bool light, string[] sids) {
        rstate.HighlightAll(light, sids);
    }

    IEnumerator highlight_time(Resource res, float time) {
        rstate.HighlightSingle(true, res);
        yield return new WaitForSeconds(time);
        res.Highlight(false);
    }

    abstract class RState {

        public string Name { get; protected set; }
        
        protected  RState(){}

        public abstract void HighlightSingle(bool light, Resource resource);
        public abstract void HighlightAll(bool light, string[] sids);
    }
    
    class SimpleRState : RState {
        protected  ResourceHighlight rhigh;

        public SimpleRState(ResourceHighlight res_high):base(){
            rhigh = res_high;
            Name = "Simple";
        }

        /// <summary>
        /// Always passes true to Highlight; light only chooses SingleLight over GeneralLight.
        /// </summary>
        public override void HighlightSingle(bool light, Resource resource) {
            if (light) {
                resource.Highlight(true, rhigh.SingleLight);
            } else {
                resource.Highlight(true, rhigh.GeneralLight);
            }
        }

        public override void HighlightAll(bool light, string[] sids) {
        }

        /// <summary>
        /// Walks the enumerator to its end, applying GeneralLight with the flag to each Resource
        /// and skipping other units.
        /// </summary>
        protected void highlightArray(IEnumerator<Unit> list, bool light) {
         		 while(list.MoveNext()) {
					var resource = list.Current as Resource;
					if(resource != null) {
						resource.Highlight(light, rhigh.GeneralLight); 
					}
				}
        }
    }

    class Q106RState : SimpleRState {

        List<string> targets;

        /// <summary>
        /// Rejecting null here lets HighlightSingle call Contains unchecked.
        /// </summary>
        public Q106RState(ResourceHighlight res_high, List<string> targets) : base(res_high){
            if(targets == null){
                throw new System.Exception("Q106RState: targets can't be null!");
            }
            this.targets = targets;
            Name = "106";
        }

        /// <summary>
        /// Targets act as in SimpleRState; other resources get SingleLight with the flag passed
        /// through, so they can be switched off.
        /// </summary>
        public override void HighlightSingle(bool light, Resource resource) {
            if (targets.Contains(resource.sid)) {
                if (light) {
                    resource.Highlight(true, rhigh.SingleLight);
                }
                else {
                    resource.Highlight(true, rhigh.GeneralLight);
                }
            } else {
                resource.Highlight(light, rhigh.SingleLight);
            }
        }

        public override void HighlightAll(bool light, string[] sids) {

        }
    }
}
