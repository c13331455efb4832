/*
 * Spawns particle-effect prefabs, chosen by ParticleType, on sprites and UI sprites, and runs
 * per-character ambient effects. Prefabs come from particlesPrefabs through GetParticle, which
 * indexes the list by the enum value. Every spawn method first checks IsParticleLoaded, so an
 * empty slot skips the effect. Objects that must be torn down are kept in _usedPaticles.
 * StopVisualEffects destroys them, clears _needEffect and stops the coroutine stored in
 * _effectCoroutine. CreateVisualEffects calls StopVisualEffects before starting a new effect, so
 * only one character coroutine is kept in _effectCoroutine at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ParticleManager : MonoBehaviour
{

    /// <summary>
    /// Filled lazily by the instance getter.
    /// </summary>
    private static ParticleManager _instance;

    public static ParticleManager instance
    {
        // Finds the component in the scene on first use and caches it. It returns null if no
        // ParticleManager exists. A destroyed instance compares equal to null in Unity, so the
        // lookup runs again after that.
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ParticleManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// GetParticle indexes this list by (int)ParticleType. The inspector order must follow the enum
    /// order, and the list must reach the largest enum value used.
    /// </summary>
    [SerializeField] List<GameObject> particlesPrefabs;

    /// <summary>
    /// Each point is a pair of percentages of the parent sprite's half width and half height.
    /// MiraParticles turns them into a local-space path with PercentToDistance.
    /// </summary>
    [SerializeField] Vector2[] spiritFirePath;

    /// <summary>
    /// Spawns the effect as a sibling of particleParent, under the same parent, and sorts it
    /// relative to particleParent's SpriteRenderer, which must exist. Each child ParticleSystem
    /// gets the sprite's order plus sortDifference. For example, order 10 with the default 5 gives
    /// 15, so the effect draws above the sprite.
    /// </summary>
    public void GenerateParticle(ParticleType type, Transform particleParent,Vector3 offset = new Vector3(),int sortDifference = 5,Vector3 rotate = new Vector3())
    {
        if (IsParticleLoaded(type))
        {
            GameObject particle = Instantiate(GetParticle(type));
            // The rotation is set before reparenting, and assigning transform.parent keeps world
            // orientation, so rotate acts as a world-space rotation.
            particle.transform.localEulerAngles = rotate;
            // Assigning transform.parent keeps the world position, but the next line overwrites
            // it, so only offset, in the parent's local space, decides placement.
            particle.transform.parent = particleParent.parent;
            particle.transform.localPosition = offset;
            ParticleSystem[] particles = particle.GetComponentsInChildren<ParticleSystem>();
            string name = particleParent.GetComponent<SpriteRenderer>().sortingLayerName;
            int order = particleParent.GetComponent<SpriteRenderer>().sortingOrder;
            foreach (ParticleSystem item in particles)
            {
                Renderer childRender = item.GetComponent<Renderer>();
                // Renderers tagged Cloud keep their own sorting layer but still get the shifted
                // order.
                if (childRender.gameObject.tag != "Cloud") childRender.sortingLayerName = name;
                childRender.sortingOrder = (order + sortDifference);
            }
            // LightAir effects destroy themselves after two seconds and are not tracked. Every
            // other type stays until StopVisualEffects destroys it.
            if (type != ParticleType.LightAir) _usedPaticles.Add(particle);
            else Destroy(particle, 2f);
        }
    }

    /// <summary>
    /// Plays the Stars effect with a fixed local position, tilt and 1.42x scale, sorted five above
    /// particleParent's SpriteRenderer. The ParticleSystem must be on the prefab root. The result
    /// is not added to _usedPaticles.
    /// </summary>
    public void GenerateConstructParticle(Transform particleParent)
    {
        if(IsParticleLoaded(ParticleType.Stars))
        {
            GameObject particle = GameObject.Instantiate(GetParticle(ParticleType.Stars), Vector3.zero, Quaternion.identity);
            particle.transform.parent = particleParent.parent;
            particle.transform.localPosition = new Vector3(0, -0.78f, 0);
            particle.transform.localEulerAngles = new Vector3(-60, 180, 180);
            particle.transform.localScale *= 1.42f;

            ParticleSystem particleSystem = particle.GetComponent<ParticleSystem>();
            string name = particleParent.GetComponent<SpriteRenderer>().sortingLayerName;
            int order = particleParent.GetComponent<SpriteRenderer>().sortingOrder;
            Renderer childRender = particleSystem.GetComponent<Renderer>();
            childRender.sortingLayerName = name;
            childRender.sortingOrder = (order + 5);
        }
    }

    /// <summary>
    /// Objects owned by the current visual effect. StopVisualEffects destroys every entry and
    /// clears the list. The stars spawned inside the character loops are not added here.
    /// </summary>
    List<GameObject> _usedPaticles = new List<GameObject>();

    /// <summary>
    /// SetParent with worldPositionStays false keeps the prefab's local values, so offset is
    /// relative to the sprite. Only the root Renderer's sorting layer is changed. The object is
    /// tracked for StopVisualEffects.
    /// </summary>
    public void GenerateParticleForSprite(ParticleType type, UI2DSprite parentSprite, Vector3 offset = new Vector3(), string sortingLayerName = "OverUILayer")
    {
        if (IsParticleLoaded(type))
        {
            GameObject particle = GameObject.Instantiate(GetParticle(type), Vector3.zero, Quaternion.identity);
            particle.transform.SetParent(parentSprite.transform, false);
            particle.transform.localPosition = offset;
            particle.GetComponent<Renderer>().sortingLayerName = sortingLayerName;
            _usedPaticles.Add(particle);
        }
    }

    /// <summary>
    /// The running character coroutine, kept so StopVisualEffects can stop it.
    /// </summary>
    IEnumerator _effectCoroutine;
    /// <summary>
    /// Loop condition for the character coroutines. Clearing it ends each loop at its next check.
    /// </summary>
    bool _needEffect;

    /// <summary>
    /// Picks the effect by character ID string. IDs 1, 3, 4 and 6 start a repeating coroutine, and
    /// 2 and 7 place one static smoke effect. Any other ID only clears the previous effect.
    /// fullSize switches some star points and, for 6, adds the fire path and lights.
    /// </summary>
    public void CreateVisualEffects(string character, UI2DSprite parentSprite, bool fullSize = true)
    {
        StopVisualEffects();
        // This must come after StopVisualEffects, which clears the flag. In the other order the
        // new coroutine would exit at its first check.
        _needEffect = true;

        switch (character)
        {
            case "1":
                _effectCoroutine = ZikimoParticles(parentSprite,fullSize);
                StartCoroutine(_effectCoroutine);
                break;
            case "2":
                ProfessorParticles(parentSprite);
                break;
            case "3":
                _effectCoroutine = JaneParticles(parentSprite);
                StartCoroutine(_effectCoroutine);
                break;
            case "4":
                _effectCoroutine = MartinParticles(parentSprite, fullSize);
                StartCoroutine(_effectCoroutine);
                break;
            case "6":
                _effectCoroutine = MiraParticles(parentSprite, fullSize);
                StartCoroutine(_effectCoroutine);
                break;
            case "7":
                ProfessorParticles(parentSprite);
                break;
            default:
                break;

        }
    }

    /// <summary>
    /// Safe to call when nothing is running: an empty list is skipped and a null coroutine is not
    /// stopped.
    /// </summary>
    public void StopVisualEffects()
    {
        if (_usedPaticles.Count != 0)
        {
            foreach (GameObject item in _usedPaticles)
            {
                Destroy(item);
            }
            _usedPaticles.Clear();
        }
        _needEffect = false;
        if (_effectCoroutine != null) StopCoroutine(_effectCoroutine);
    }

    /// <summary>
    /// Every 1.5 to 2.5 seconds it spawns a random yellow, white or blue star at that colour's
    /// fixed point, until _needEffect is cleared. Width and height are read once, so resizing the
    /// sprite later does not move the points.
    /// </summary>
    IEnumerator ZikimoParticles(UI2DSprite parentSprite, bool fullSize)
    {
        List<ParticleType> particles = new List<ParticleType>() { ParticleType.StarYellow, ParticleType.StarWhite, ParticleType.StarBlue };
        float width = parentSprite.width;
        float height = parentSprite.height;
        while (_needEffect)
        {
            // Random.Range with int arguments excludes the upper bound, so the index is 0, 1 or 2.
            ParticleType type = particles[Random.Range(0, particles.Count)];

            GameObject shine = GameObject.Instantiate(GetParticle(type), Vector3.zero, Quaternion.identity);
            // transform.parent keeps the world position, but localPosition is set just below, so
            // the point depends only on the sprite size.
            shine.transform.parent = parentSprite.transform;

            switch (type)
            {
                case ParticleType.StarYellow:
                    shine.transform.localPosition = new Vector2(PercentToDistance(width, 16.1f), PercentToDistance(height, 24.1f));
                    break;
                case ParticleType.StarWhite:
                    // Example: a sprite 300 wide gives x = 300 / 2 / 100 * 3.9 = 5.85 local units.
                    if (fullSize) shine.transform.localPosition = new Vector2(PercentToDistance(width, 3.9f), PercentToDistance(height, -6.9f));
                    else shine.transform.localPosition = new Vector2(PercentToDistance(width, 15.4f), PercentToDistance(height, 47.8f));
                    break;
                case ParticleType.StarBlue:
                    shine.transform.localPosition = new Vector2(PercentToDistance(width, 6.6f), PercentToDistance(height, 38f));
                    break;
            }
            shine.GetComponent<Renderer>().sortingLayerName = "OverUILayer";
            yield return new WaitForSeconds(Random.Range(1.5f, 2.5f));
        }
    }

    /// <summary>
    /// Places one smoke effect at a fixed percentage point and tracks it, so the next
    /// StopVisualEffects removes it.
    /// </summary>
    void ProfessorParticles(UI2DSprite parentSprite)
    {
        float width = parentSprite.width;
        float height = parentSprite.height;

        GameObject cribe_smoke = GameObject.Instantiate(GetParticle(ParticleType.ProfessorSmoke), Vector3.zero, Quaternion.identity);
        cribe_smoke.transform.SetParent(parentSprite.transform, false);
        cribe_smoke.transform.localPosition = new Vector2(PercentToDistance(width, -47.8f), PercentToDistance(height, 68.7f));
        cribe_smoke.GetComponent<Renderer>().sortingLayerName = "OverUILayer";
        _usedPaticles.Add(cribe_smoke);
    }

    /// <summary>
    /// Same spawning loop as ZikimoParticles, with its own three star points and no fullSize
    /// variant.
    /// </summary>
    public IEnumerator JaneParticles(UI2DSprite parentSprite)
    {
        List<ParticleType> particles = new List<ParticleType>() { ParticleType.StarYellow, ParticleType.StarWhite, ParticleType.StarBlue };
        float width = parentSprite.width;
        float height = parentSprite.height;
        while (_needEffect)
        {
            ParticleType type = particles[Random.Range(0, particles.Count)];

            GameObject shine = GameObject.Instantiate(GetParticle(type), Vector3.zero, Quaternion.identity);
            shine.transform.parent = parentSprite.transform;

            switch (type)
            {
                case ParticleType.StarYellow:
                    shine.transform.localPosition = new Vector2(PercentToDistance(width, 23.9f), PercentToDistance(height, 29.9f));
                    break;
                case ParticleType.StarWhite:
                    shine.transform.localPosition = new Vector2(PercentToDistance(width, 82.5f), PercentToDistance(height, 69.9f));
                    break;
                case ParticleType.StarBlue:
                    shine.transform.localPosition = new Vector2(PercentToDistance(width, -5.6f), PercentToDistance(height, 93.3f));
                    break;
            }
            shine.GetComponent<Renderer>().sortingLayerName = "OverUILayer";
            yield return new WaitForSeconds(Random.Range(1.5f, 2.5f));
        }
    }

    /// <summary>
    /// Same loop. fullSize moves the yellow and blue stars to other points, while the white star
    /// always uses one point.
    /// </summary>
    public IEnumerator MartinParticles(UI2DSprite parentSprite, bool fullSize)
    {
        List<ParticleType> particles = new List<ParticleType>() { ParticleType.StarYellow, ParticleType.StarWhite, ParticleType.StarBlue };
        float width = parentSprite.width;
        float height = parentSprite.height;
        while (_needEffect)
        {
            ParticleType type = particles[Random.Range(0, particles.Count)];

            GameObject shine = GameObject.Instantiate(GetParticle(type), Vector3.zero, Quaternion.identity);
            shine.transform.parent = parentSprite.transform;

            switch (type)
            {
                case ParticleType.StarYellow:
                    if (fullSize) shine.transform.localPosition = new Vector2(PercentToDistance(width, 28.3f), PercentToDistance(height, -14.5f));
                    else shine.transform.localPosition = new Vector2(PercentToDistance(width, 0.9f), PercentToDistance(height, 25f));
                    break;
                case ParticleType.StarWhite:
                    shine.transform.localPosition = new Vector2(PercentToDistance(width, 52.2f), PercentToDistance(height, 72.7f));
                    break;
                case ParticleType.StarBlue:
                    if (fullSize) shine.transform.localPosition = new Vector2(PercentToDistance(width, -14.2f), PercentToDistance(height, 14.4f));
                    else shine.transform.localPosition = new Vector2(PercentToDistance(width, -35.4f), PercentToDistance(height, 49.1f));
                    break;
            }
            shine.GetComponent<Renderer>().sortingLayerName = "OverUILayer";
            yield return new WaitForSeconds(Random.Range(1.5f, 2.5f));
        }
    }

    /// <summary>
    /// When fullSize is set, it adds two tracked fires looping along spiritFirePath and a static
    /// blue-lights effect. In either size it then spawns a blue star at one fixed point every 1.5
    /// to 4.5 seconds while _needEffect stays set.
    /// </summary>
    IEnumerator MiraParticles(UI2DSprite parentSprite, bool fullSize)
    {
        float width = parentSprite.width;
        int height = parentSprite.height;

        if (fullSize)
        {
            List<Vector3> path = new List<Vector3>();
            foreach (Vector2 point in spiritFirePath)
            {
                // Example: the point (50, 20) on a 200 by 100 sprite becomes (50, 10).
                path.Add(new Vector2(PercentToDistance(width, point.x), PercentToDistance(height, point.y)));
            }

            GameObject fire_1 = GameObject.Instantiate(GetParticle(ParticleType.SpiritFire), Vector3.zero, Quaternion.identity);
            fire_1.GetComponent<Renderer>().sortingLayerName = "OverUILayer";
            fire_1.transform.SetParent(parentSprite.transform, false);
            _usedPaticles.Add(fire_1);
            // The path is in local space. With movetopath false the object follows it without
            // first travelling to its first point, and the loop restarts every 6 seconds.
            iTween.MoveTo(fire_1, iTween.Hash("islocal", true, "looptype", iTween.LoopType.loop, "path", path.ToArray(), "easetype", iTween.EaseType.linear, "movetopath", false, "time", 6));



            GameObject fire_2 = GameObject.Instantiate(GetParticle(ParticleType.SpiritFire), Vector3.zero, Quaternion.identity);
            fire_2.GetComponent<Renderer>().sortingLayerName = "OverUILayer";
            fire_2.transform.SetParent(parentSprite.transform, false);
            _usedPaticles.Add(fire_2);
            // Same path with an 8-second period, so the two fires drift out of step.
            iTween.MoveTo(fire_2, iTween.Hash("islocal", true, "looptype", iTween.LoopType.loop, "path", path.ToArray(), "easetype", iTween.EaseType.linear, "movetopath", false, "time", 8));


            GameObject blue_lights = GameObject.Instantiate(GetParticle(ParticleType.BlueLights), Vector3.zero, Quaternion.identity);
            blue_lights.transform.SetParent(parentSprite.transform, false);
            blue_lights.transform.localPosition = new Vector2(PercentToDistance(width, 4.7f), PercentToDistance(height, -51f));
            _usedPaticles.Add(blue_lights);
            blue_lights.GetComponent<Renderer>().sortingLayerName = "OverUILayer";
        }
        while (_needEffect)
        {
            GameObject shine = GameObject.Instantiate(GetParticle(ParticleType.StarBlue), Vector3.zero, Quaternion.identity);
            shine.transform.parent = parentSprite.transform;
            shine.transform.localPosition = new Vector2(PercentToDistance(width, -7.6f), PercentToDistance(height, 59f));
            shine.GetComponent<Renderer>().sortingLayerName = "OverUILayer";
            yield return new WaitForSeconds(Random.Range(1.5f, 4.5f));
        }
    }

    /// <summary>
    /// Gives a percentage of half the given size: 100 yields half, and negative values go the other
    /// way. Example: distance 200 with percent 16.1 gives 200 / 2 / 100 * 16.1 = 16.1.
    /// </summary>
    float PercentToDistance(float distance, float percent)
    {
        float answer = distance / 2 / 100 * percent;
        return answer;
    }

    /// <summary>
    /// Looks up the prefab by the enum's integer value. When that slot is empty it logs an error
    /// and returns null. An index past the end of the list throws.
    /// </summary>
    public GameObject GetParticle(ParticleType type)
    {
        if (particlesPrefabs[((int) type)] == null)
        {
            CustomLogger.DebugLogger.Error(this, "Партикл не был добавен. Функция вернет null");
        }
        return particlesPrefabs[(int)type];
    }

    /// <summary>
    /// Checked by every spawn method before instantiating. An empty slot also writes the error log
    /// through GetParticle.
    /// </summary>
    bool IsParticleLoaded(ParticleType type)
    {
        return GetParticle(type) != null;
    }

    [ContextMenu("Update Particles")]
    public void LoadParticles()
    {
    }


}
