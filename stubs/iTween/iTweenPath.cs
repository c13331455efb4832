// Stand-in for iTween's path helper component: a scene object carries an iTweenPath with a name and
// its nodes (Vector3 points); while it is enabled, iTweenPath.GetPath finds those points by name
// (not case-sensitive), for iTween's "path" argument.
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
    static readonly List<iTweenPath> live = new List<iTweenPath>();

    public string pathName = "";
    public List<Vector3> nodes = new List<Vector3>();

    void OnEnable() { live.Add(this); }
    void OnDisable() { live.Remove(this); }

    public static Vector3[] GetPath(string requestedName)
    {
        live.RemoveAll(p => p == null);
        foreach (iTweenPath p in live)
            if (string.Equals(p.pathName, requestedName, System.StringComparison.OrdinalIgnoreCase)) return p.nodes.ToArray();
        Debug.LogError("No path with that name (" + requestedName + ") exists! Are you sure you wrote it correctly?");
        return null;
    }

    public static Vector3[] GetPathReversed(string requestedName)
    {
        Vector3[] path = GetPath(requestedName);
        if (path != null) System.Array.Reverse(path);
        return path;
    }
}
