// Stand-in for the iTween animation plug-in. Here a tween is an iTween component added to the target
// that moves one value (position, scale, rotation, colour, or a punch) over frames on the simulated
// clock through its ease curve, waits its "delay", loops when asked, follows a "path" as a
// Catmull-Rom curve, and sends "onstart"/"onupdate"/"oncomplete" (with "...params") to "...target"
// (default: the tweened object) by SendMessage. Argument keys are read case-insensitively.
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { easeInQuart, easeOutExpo, easeInOutCubic, easeInOutSine, easeOutElastic, easeInOutElastic, easeInOutBounce, linear }
    public enum LoopType { none, loop }

    Hashtable args;
    string type, method;
    float time, delay, runTime, last;
    Vector3 lastVec;
    bool begun, disposed;
    EaseType ease;
    LoopType loopType;
    Func<Action<float>> prepare;    // captures the start values when the tween begins
    Action<float> apply;            // sets the value for an eased progress

    public static Hashtable Hash(params object[] args)
    {
        if (args.Length % 2 != 0) { Debug.LogError("Tween Error: Hash requires an even number of arguments!"); return null; }
        var h = new Hashtable(args.Length / 2);
        for (int i = 0; i < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    // ---- the tweens --------------------------------------------------------------------------
    public static void MoveTo(GameObject target, Hashtable args)
    {
        args = Clean(args);
        bool local = Bool(args, "islocal", false);
        iTween tw = Launch(target, args, "move", "to");
        tw.prepare = () =>
        {
            Transform tr = target.transform;
            Vector3 from = local ? tr.localPosition : tr.position;
            // orienttopath and looktarget are not read here, while iTween turns the object along
            // the path or toward the target.
            if (args["path"] is Vector3[] nodes && nodes.Length > 0)
            {
                Vector3[] pts = nodes;
                if (Bool(args, "movetopath", true) && pts[0] != from) { pts = new Vector3[nodes.Length + 1]; pts[0] = from; nodes.CopyTo(pts, 1); }
                tw.UseSpeed(PathLength(pts));
                return p => Place(tr, local, PathPoint(pts, p));
            }
            Vector3 to = from;
            if (args["position"] is Transform t) to = local ? t.localPosition : t.position;
            else if (args["position"] is Vector3 v) to = v;
            to = Components(args, to);
            tw.UseSpeed(Vector3.Distance(from, to));
            return p => Place(tr, local, Vector3.LerpUnclamped(from, to, p));
        };
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }
    public static void ScaleTo(GameObject target, Hashtable args)
    {
        args = Clean(args);
        iTween tw = Launch(target, args, "scale", "to");
        tw.prepare = () =>
        {
            Transform tr = target.transform;
            Vector3 from = tr.localScale;
            Vector3 to = Components(args, args["scale"] is Transform t ? t.localScale : args["scale"] is Vector3 v ? v : from);
            tw.UseSpeed(Vector3.Distance(from, to));
            return p => tr.localScale = Vector3.LerpUnclamped(from, to, p);
        };
    }

    // Sets the scale to the given one at once and tweens back to the scale the object had.
    public static void ScaleFrom(GameObject target, Hashtable args)
    {
        args = Clean(args);
        Vector3 original = target.transform.localScale;
        target.transform.localScale = Components(args, args["scale"] is Transform t ? t.localScale : args["scale"] is Vector3 v ? v : original);
        args.Remove("x"); args.Remove("y"); args.Remove("z");
        args["scale"] = original;
        ScaleTo(target, args);
    }

    // Turns by the given number of whole turns per axis ("amount" or x/y/z), in "space" (Self by default).
    public static void RotateBy(GameObject target, Hashtable args)
    {
        args = Clean(args);
        iTween tw = Launch(target, args, "rotate", "by");
        tw.prepare = () =>
        {
            Transform tr = target.transform;
            Vector3 by = Amount(args) * 360f;
            Space space = args["space"] is Space s ? s : Space.Self;
            return p => { tr.Rotate(by * (p - tw.last), space); tw.last = p; };
        };
    }

    // Fades the colour of the object's sprite or renderer material, and of its children's.
    public static void ColorTo(GameObject target, Hashtable args)
    {
        args = Clean(args);
        if (Bool(args, "includechildren", true))
            foreach (Transform child in target.transform)
            {
                var childArgs = (Hashtable)args.Clone();
                foreach (string k in new[] { "onstart", "onupdate", "oncomplete" }) childArgs.Remove(k);
                ColorTo(child.gameObject, childArgs);
            }
        iTween tw = Launch(target, args, "color", "to");
        tw.prepare = () =>
        {
            Func<Color> get = null; Action<Color> set = null;
            if (target.GetComponent<SpriteRenderer>() is SpriteRenderer sr) { get = () => sr.color; set = col => sr.color = col; }
            else if (target.GetComponent<Renderer>() is Renderer r) { get = () => r.material.color; set = col => r.material.color = col; }
            if (get == null) return p => { };
            Color from = get(), to = args["color"] is Color given ? given : from;
            to = new Color(Float(args, "r", to.r), Float(args, "g", to.g), Float(args, "b", to.b), Float(args, "a", to.a));
            return p => set(Color.LerpUnclamped(from, to, p));
        };
    }

    // A punch shakes the value away from where it is and lets it settle back; the ease type is not used.
    public static void PunchPosition(GameObject target, Hashtable args) { PunchBy(target, args, "position", (tr, d, space) => tr.Translate(d, space)); }
    public static void PunchRotation(GameObject target, Hashtable args) { PunchBy(target, args, "rotation", (tr, d, space) => tr.Rotate(d, space)); }

    static void PunchBy(GameObject target, Hashtable args, string property, Action<Transform, Vector3, Space> move)
    {
        args = Clean(args);
        iTween tw = Launch(target, args, "punch", property);
        tw.prepare = () =>
        {
            Transform tr = target.transform;
            Vector3 amount = Amount(args);
            Space space = args["space"] is Space s ? s : Space.Self;
            return p => { Vector3 now = amount * Punch(p); move(tr, now - tw.lastVec, space); tw.lastVec = now; };
        };
    }

    public static void PunchScale(GameObject target, Hashtable args)
    {
        args = Clean(args);
        iTween tw = Launch(target, args, "punch", "scale");
        tw.prepare = () =>
        {
            Transform tr = target.transform;
            Vector3 from = tr.localScale, amount = Amount(args);
            return p => tr.localScale = from + amount * Punch(p);
        };
    }

    // ---- control -----------------------------------------------------------------------------
    public static void Stop(GameObject target)
    {
        foreach (iTween tw in target.GetComponents<iTween>()) tw.Dispose();
    }

    public static int Count(GameObject target) { return target.GetComponents<iTween>().Length; }

    // ---- the running tween -------------------------------------------------------------------
    static iTween Launch(GameObject target, Hashtable args, string type, string method)
    {
        iTween tw = target.AddComponent<iTween>();
        tw.args = args;
        tw.type = type;
        tw.method = method;
        tw.time = Float(args, "time", 1f);
        tw.delay = Float(args, "delay", 0f);
        // An ease name outside this enum, such as "easeInQuad", falls back to easeOutExpo here,
        // where iTween would use that curve.
        tw.ease = type == "punch" ? EaseType.linear : args["easetype"] is EaseType e ? e : args["easetype"] is string name && Enum.TryParse(name, out EaseType n) ? n : EaseType.easeOutExpo;
        // "pingPong" does not parse here and becomes none, whereas iTween plays such a tween back
        // and forth.
        tw.loopType = args["looptype"] is LoopType l ? l : args["looptype"] is string ln && Enum.TryParse(ln, out LoopType m) ? m : LoopType.none;
        return tw;
    }

    void UseSpeed(float distance)
    {
        if (args["speed"] != null) time = distance / Float(args, "speed", 1f);
    }

    void Start()
    {
        if (delay <= 0f) Begin();
    }

    void Update()
    {
        if (disposed) return;
        if (prepare == null) { Dispose(); return; }    // a copy made by Instantiate: nothing to run
        if (!begun)
        {
            // "ignoretimescale" is not read; the delay and the run always use the scaled
            // Time.deltaTime here, unlike iTween, which can run on unscaled time.
            delay -= Time.deltaTime;
            if (delay > 0f) return;
            Begin();
            if (disposed) return;
        }
        runTime += Time.deltaTime;
        if (runTime < time)
        {
            apply(Ease(ease, runTime / time));
            Callback("onupdate");
            return;
        }
        apply(1f);
        Callback("onupdate");
        if (loopType == LoopType.none) Dispose();
        else { runTime = 0f; last = 0f; lastVec = Vector3.zero; apply(0f); }
        Callback("oncomplete");
    }

    void Begin()
    {
        if (begun || disposed) return;
        begun = true;
        // A newer tween of the same kind replaces a running one, unless both were asked the same.
        foreach (iTween other in GetComponents<iTween>())
        {
            if (other == this || other.disposed || !other.begun || other.type != type || other.method != method) continue;
            if (SameArgs(other.args, args)) { Dispose(); return; }
            other.Dispose();
        }
        apply = prepare();
        Callback("onstart");
    }

    void Dispose()
    {
        disposed = true;
        Destroy(this);
    }

    void Callback(string key)
    {
        if (!(args[key] is string name) || name.Length == 0) return;
        GameObject to = args[key + "target"] as GameObject ?? gameObject;
        if (to != null) to.SendMessage(name, args[key + "params"], SendMessageOptions.DontRequireReceiver);
    }

    // ---- helpers -----------------------------------------------------------------------------
    static Hashtable Clean(Hashtable args)
    {
        var h = new Hashtable();
        if (args != null) foreach (DictionaryEntry e in args) h[e.Key.ToString().ToLowerInvariant()] = e.Value;
        return h;
    }

    static bool SameArgs(Hashtable a, Hashtable b)
    {
        if (a.Count != b.Count) return false;
        foreach (DictionaryEntry e in a) if (!b.ContainsKey(e.Key) || !Equals(b[e.Key], e.Value)) return false;
        return true;
    }

    static float Float(Hashtable args, string key, float fallback)
    {
        return args[key] is IConvertible c && !(c is string) ? Convert.ToSingle(c, CultureInfo.InvariantCulture) : fallback;
    }

    static bool Bool(Hashtable args, string key, bool fallback) { return args[key] is bool b ? b : fallback; }

    static Vector3 Components(Hashtable args, Vector3 v)
    {
        return new Vector3(Float(args, "x", v.x), Float(args, "y", v.y), Float(args, "z", v.z));
    }

    static Vector3 Amount(Hashtable args) { return Components(args, args["amount"] is Vector3 v ? v : Vector3.zero); }

    static void Place(Transform tr, bool local, Vector3 v)
    {
        if (local) tr.localPosition = v; else tr.position = v;
    }

    // A decaying swing: 0 at both ends.
    static float Punch(float p)
    {
        return p <= 0f || p >= 1f ? 0f : Mathf.Pow(2f, -10f * p) * Mathf.Sin(p * 2f * Mathf.PI / 0.3f);
    }

    // A Catmull-Rom curve through the points, the two ends extended straight.
    static Vector3 PathPoint(Vector3[] pts, float p)
    {
        if (pts.Length == 1) return pts[0];
        p = Mathf.Clamp01(p);
        int segments = pts.Length - 1;
        int i = Math.Min((int)(p * segments), segments - 1);
        float u = p * segments - i;
        Vector3 b = pts[i], c = pts[i + 1];
        Vector3 a = i > 0 ? pts[i - 1] : b + (b - c);
        Vector3 d = i + 2 < pts.Length ? pts[i + 2] : c + (c - b);
        return 0.5f * (2f * b + (c - a) * u + (2f * a - 5f * b + 4f * c - d) * (u * u) + (3f * b - a - 3f * c + d) * (u * u * u));
    }

    static float PathLength(Vector3[] pts)
    {
        float length = 0f;
        int steps = pts.Length * 20;
        Vector3 prev = PathPoint(pts, 0f);
        for (int s = 1; s <= steps; s++) { Vector3 next = PathPoint(pts, (float)s / steps); length += Vector3.Distance(prev, next); prev = next; }
        return length;
    }

    static float Ease(EaseType type, float t)
    {
        const float pi = Mathf.PI;
        switch (type)
        {
            case EaseType.easeInQuart: return t * t * t * t;
            case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - Mathf.Pow(-2f * t + 2f, 3f) / 2f;
            case EaseType.easeInOutSine: return -(Mathf.Cos(pi * t) - 1f) / 2f;
            case EaseType.easeOutElastic: return t <= 0f ? 0f : t >= 1f ? 1f : Mathf.Pow(2f, -10f * t) * Mathf.Sin((10f * t - 0.75f) * (2f * pi / 3f)) + 1f;
            case EaseType.easeInOutElastic:
                if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                float s = Mathf.Sin((20f * t - 11.125f) * (2f * pi / 4.5f));
                return t < 0.5f ? -(Mathf.Pow(2f, 20f * t - 10f) * s) / 2f : Mathf.Pow(2f, -20f * t + 10f) * s / 2f + 1f;
            case EaseType.easeInOutBounce: return t < 0.5f ? (1f - Bounce(1f - 2f * t)) / 2f : (1f + Bounce(2f * t - 1f)) / 2f;
            default: return t;
        }
    }

    static float Bounce(float x)
    {
        const float n = 7.5625f, d = 2.75f;
        if (x < 1f / d) return n * x * x;
        if (x < 2f / d) { x -= 1.5f / d; return n * x * x + 0.75f; }
        if (x < 2.5f / d) { x -= 2.25f / d; return n * x * x + 0.9375f; }
        x -= 2.625f / d;
        return n * x * x + 0.984375f;
    }
}
