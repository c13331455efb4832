/*
 * Two-level name index for quest ids: GetController finds a Qcontroller by Id, and its GetEvent
 * finds a Qevent whose qsid list holds quest sids. Each lookup returns the first match, or null.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class QuestIndexData : ScriptableObject
{   

    [System.Serializable]
    public class Qcontroller
    {
        public string Id;

        [SerializeField]
        List<Qevent> events;


        public Qcontroller(string qname)
        {
            this.Id = qname;
            this.events = new List<Qevent>();
        }

        public Qevent GetEvent(string controller_name)
        {
            return events.FirstOrDefault(name => name.Id == controller_name);
        }

    }

    [System.Serializable]
    public class Qevent
    {

        public string Id;
        public List<int> qsid;  

        /// <summary>
        /// qsid is not assigned here, so it stays null until serialization or a caller fills it.
        /// </summary>
        public Qevent(string qname)
        {
            this.Id = qname;
        }

    }
    [SerializeField]
    List<Qcontroller> controllers = new List<Qcontroller>();


    public Qcontroller GetController(string controller_name)
    {
        return controllers.FirstOrDefault(name => name.Id == controller_name);
    }
}
