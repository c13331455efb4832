// The farm: an animal (Animal: fed its food, it walks while producing; a double tap feeds, and
// gathers when its product is ready), a feeder (Feeder: its window's recipe takes one bait, a fish
// swims in with the catch, a tap collects it), a mega field (MegaField: its window plants a recipe
// of the game data, the crop grows and a tap harvests it), a fish and a food plant. Their unit
// prefabs' parts (walk, animators, the feeder's fish and pest, the field's plant sample), the
// animal's feed cloud, and the windows
// FeederWindow (recipe strip of FeederItem, the chosen recipe, its feed button calling Click) and
// MegaFieldWindow (NGUI grid of recipe rows: plant, time and price labels, a button that plants).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class GameScene
    {
        /// <summary>The parts a walking unit's script finds on its object when it starts (ahead of the script).</summary>
        static void WalkParts(GameObject prefab, Type kind)
        {
            if (kind == typeof(Animal) || kind == typeof(Fish) || kind == typeof(MegaField)) Add<Animator>(prefab);
            // The walkers keep to the cells next to theirs: the farm's row.
            if (kind == typeof(Animal) || kind == typeof(Fish)) Add<Walk>(prefab, "radius", 1);
        }

        static void AnimalParts(GameObject prefab)
        {
            Unit unit = prefab.GetComponent<Unit>();
            if (unit is MegaField)
            {
                var plant = new GameObject("Plant");
                plant.transform.SetParent(prefab.transform, false);
                unit.Set("animator2", Add<Animator>(plant)).Set("sample", Sample<MaterialSample>("PlantSample"));
            }
            // The fish that brings the catch and the pest, both animated sprites the feeder moves; the net (575,
            // what the pest's message's help looks for) takes the pest away.
            if (unit is Feeder)
                unit.Set("FishPrefabs", new[] { Swimmer("Fish"), Swimmer("Pest") })
                    .Set("FishClips", Enumerable.Range(0, 8).Select(i => new AnimationClip { name = "Fish" + i }).ToArray()).Set("MaterialForPest", 575);
        }

        static GameObject Swimmer(string name)
        {
            GameObject prefab = PlayerLoop.CreatePrefab(name);
            Add<SpriteRenderer>(prefab, "sprite", Sprite.Placeholder(name));
            Add<Animator>(prefab);
            return prefab;
        }

        /// <summary>A cloud over a unit: its icon, a particle child and (the feed cloud) the background of its stages.</summary>
        static GameObject Sample<T>(string name) where T : Cloud
        {
            GameObject prefab = PlayerLoop.CreatePrefab(name);
            Add<SpriteRenderer>(prefab, "sprite", Sprite.Placeholder(name));
            var particles = new GameObject("Particles");
            particles.transform.SetParent(prefab.transform, false);
            Add<T>(prefab, "partycles", Add<ParticleSystem>(particles));
            return prefab;
        }

        /// <summary>The animal's feed cloud (the hand, the particles and the material sample come with the fields', progress' and castle's parts).</summary>
        static void FarmScene(GameObject managers)
        {
            GameObject feed = Sample<FeedSample>("FeedSample"), background = new GameObject("Background");
            background.transform.SetParent(feed.transform, false);
            feed.GetComponent<FeedSample>().Set("background", background).Set("stage", Enumerable.Range(0, 4).Select(i => Sprite.Placeholder("stage" + i)).ToArray());
            Add<SpriteRenderer>(background);
            // The walkers, the cow and the fish, stand under a holder, which their Walk moves and the animal's end takes away.
            PrefabsManager manager = managers.GetComponent<PrefabsManager>().Set("feedSample", feed);
            // They take the place of the plain prefabs the world's sids were given.
            manager.unitPrefabs = manager.unitPrefabs.Where(p => p.name != "250" && p.name != "255").Concat(new[] { Walker("250", "Cow"), Walker("255", "Fish") }).ToArray();
        }

        static GameObject Walker(string sid, string name)
        {
            GameObject holder = PlayerLoop.CreatePrefab(sid), unit = UnitPrefab(sid);
            unit.name = name;
            unit.transform.SetParent(holder.transform, false);
            unit.GetComponent<Replace>().isWalker = true;
            Resources.Register(sid, holder);
            return holder;
        }

        static void AnimalsPrefabs(Dictionary<Type, GameObject> prefabs)
        {
            GameObject item = PlayerLoop.CreatePrefab("FeederItem");
            Add<UIWidget>(item);
            Add<BoxCollider>(item);
            Add<FeederItem>(item, "tipCollider", Add<TipCollider>(item), "itemSprite", Add<Image>(Ui("Item", item.transform).gameObject),
                "eatSprite", Add<Image>(Ui("Eat", item.transform).gameObject));

            Transform feeder = prefabs[typeof(FeederWindow)].transform, scroll = Ui("Scroll", feeder), recipe = Ui("Recipe", feeder), feed = Ui("FeedButton", recipe);
            Transform grid = Ui("Grid", scroll);
            Add<ScrollRect>(scroll.gameObject, "content", grid);
            Add<Button>(feed.gameObject);
            Label(feed, "Label");
            feeder.GetComponent<FeederWindow>().Set("grid", grid.gameObject).Set("itemPrefab", item).Set("Arrow", (RectTransform)Ui("Arrow", feeder))
                .Set("eatIcon", Add<Image>(Ui("Eat", recipe).gameObject)).Set("outIcon", Add<Image>(Ui("Out", recipe).gameObject))
                .Set("recipeLabel", Label(recipe, "Title")).Set("feedButton", feed.gameObject);

            GameObject row = PlayerLoop.CreatePrefab("MegaFieldItem");
            Add<UISprite>(row);
            Add<BoxCollider>(row);
            Add<UIButton>(row);
            foreach (string part in new[] { "Plant", "Time", "Price" })
            {
                var child = new GameObject(part);
                child.transform.SetParent(row.transform, false);
                if (part == "Plant") Add<UI2DSprite>(child); else Add<UILabel>(child);
            }
            Transform field = prefabs[typeof(MegaFieldWindow)].transform, rows = Ui("Grid", field);
            Add<UIGrid>(rows.gameObject);
            field.GetComponent<MegaFieldWindow>().Set("grid", rows.gameObject).Set("recipeItemPrefab", row);
        }
    }
}
