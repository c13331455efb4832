// A resource and a worker in scene "4": the tree (sid 300, a Resource: each chop gives its treasure
// "tree", wood, and takes one of its capacity) and the lumberjack (sid 301, a Hero that works
// resources: CharWorking, Walk on the island's A* grid). The lumberjack's prefab is a holder with the
// hero under it, since Walk moves its parent; its Replace walks over cells without making walls and
// its progress bar shows while it works. A tap on the tree hands it to the heroes whose sid the
// tree names (collectCharSid); WorkersManager gathers them from UserController's heroes.
using System.Linq;
using TMPro;
using UnityEngine;

namespace Start
{
    public static partial class GameScene
    {
        static void ResourcesAndWorkers(PrefabsManager manager)
        {
            // Hero.CheckFree asks whether a personage is away on a mission.
            if (Object.FindObjectOfType<InstanceManager>() == null) Add<InstanceManager>(new GameObject("InstanceManager"));
            // A chop's wood drops as an icon that flies to the top panel in a puff (ParticleType.Misc).
            if (Object.FindObjectOfType<ParticleManager>() == null)
            {
                GameObject puff = PlayerLoop.CreatePrefab("MagicPuff");
                Add<ParticleSystem>(puff);
                Add<ParticleSystemRenderer>(puff);
                var particles = new GameObject[System.Enum.GetValues(typeof(ParticleType)).Length];
                particles[(int)ParticleType.Misc] = puff;
                Add<ParticleManager>(new GameObject("ParticleManager"), "particlesPrefabs", particles.ToList());
            }

            GameObject tree = UnitPrefab("300");
            Add<UnitRender>(tree);
            tree.GetComponent<Resource>().Set("collectCharSid", "301").Set("resourceHandPrefab", ResourceHandPrefab());

            GameObject holder = PlayerLoop.CreatePrefab("301"), hero = UnitPrefab("301");
            hero.name = "Lumberjack";
            hero.transform.SetParent(holder.transform, false);
            hero.GetComponent<Replace>().isWalker = true;
            Add<Animator>(hero);
            Add<Walk>(hero);
            GameObject bar = Scenes.Child(hero, "ProgressBar");
            bar.SetActive(false);
            Add<CharWorking>(hero, "replace", hero.GetComponent<Replace>(), "progBar", Add<ProgressBar>(bar, "FillBar", Scenes.Child(bar, "FillBar")));

            // These two take the place of the plain prefabs the world's sids were given.
            Resources.Register("300", tree);
            Resources.Register("301", holder);
            manager.unitPrefabs = manager.unitPrefabs.Where(p => p.name != "300" && p.name != "301").Concat(new[] { tree, holder }).ToArray();
        }

        // The bubble over the resource being worked: the item's icon, its shadow and backing, and "left/max".
        static GameObject ResourceHandPrefab()
        {
            GameObject hand = PlayerLoop.CreatePrefab("ResourceHand");
            Add<SpriteRenderer>(hand);
            GameObject text = Scenes.Child(hand, "Count");
            Add<MeshRenderer>(text);
            Add<ResourceHand>(hand, "spriteShadow", Add<SpriteRenderer>(Scenes.Child(hand, "Shadow")), "background", Add<SpriteRenderer>(Scenes.Child(hand, "Background")),
                "text", Add<TextMeshPro>(text));
            return hand;
        }
    }
}
