/*
 * Holds a Unity asset that resolves events in two steps: GetController finds a controller by its
 * Id, then that controller's GetEvent finds one of its events by Id, which yields the event's list
 * of integer ids.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class AchIndexData : ScriptableObject
{
    [SerializeField]
    private List<Qcontroller> controllers = new List<Qcontroller>();

    [Serializable]
    public class Qcontroller
    {
        public string Id;

        [SerializeField]
        private List<Qevent> events;

        public Qevent GetEvent(string controller_name)
        {
            // Returns the first event whose Id equals the argument, or null when none does.
            return events.FirstOrDefault(name => name.Id == controller_name);
        }
        public Qcontroller(string qname)
        {
            Id = qname;
            events = new List<Qevent>();
        }
    }
    [Serializable]
    public class Qevent
    {
        public string Id;
        public List<int> qsid;
        public Qevent(string qname)
        {
            Id = qname;
        }
    }

    public AchIndexData.Qcontroller GetController(string controller_name)
    {
        // Returns the first controller whose Id matches, or null when none does.
        return controllers.FirstOrDefault(name => name.Id == controller_name);
    }

}
