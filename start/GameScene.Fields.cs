// The field: its window as the prefab holds it (ProductFieldWindow: the scroll content and the seed tile
// prefab PlantItemUI, whose button calls AddSurrogate, wired in the prefab: the host's `send`), the
// scene's hand that carries a seed, the harvest or the fertilizer to the fields (pressable, so a tap on
// it gives it to the field that called it), the particle prefabs (blank, one per ParticleType) and
// each field prefab's animator and its own and outline materials.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class GameScene
    {
        static void FieldsPrefabs(Dictionary<Type, GameObject> prefabs)
        {
            GameObject tile = UiPrefab("PlantItem");
            Add<Image>(tile);
            Add<PlantItemUI>(tile, "image", Add<Image>(Ui("Icon", tile.transform).gameObject), "Arrow", Ui("Arrow", tile.transform).gameObject,
                "LockObject", Ui("Lock", tile.transform).gameObject, "LevelNumber", Label(tile.transform, "Level"), "CountLabel", Label(tile.transform, "Count"),
                "tipCollider", Add<TipCollider>(tile));
            Transform window = prefabs[typeof(ProductFieldWindow)].transform;
            window.GetComponent<ProductFieldWindow>().Set("content", Add<HorizontalLayoutGroup>(Ui("Content", window).gameObject).gameObject).Set("plantItemPrefab", tile);

            if (UnityEngine.Object.FindObjectOfType<ParticleManager>() == null)
                Add<ParticleManager>(new GameObject("ParticleManager"), "particlesPrefabs", Enum.GetNames(typeof(ParticleType)).Select(name =>
                {
                    GameObject particle = PlayerLoop.CreatePrefab(name);
                    Add<ParticleSystem>(particle);
                    Add<ParticleSystemRenderer>(particle);
                    return particle;
                }).ToList());
            if (UnityEngine.Object.FindObjectOfType<Hand>() == null)
            {
                var hand = new GameObject("Hand");
                Add<BoxCollider>(hand).enabled = false;
                Add<Hand>(hand, "icon", Add<SpriteRenderer>(Scenes.Child(hand, "Icon")));
            }
            foreach (GameObject field in UnityEngine.Object.FindObjectOfType<PrefabsManager>().unitPrefabs.Where(u => u.GetComponent<FieldTile>() != null))
            {
                Add<Animator>(field);
                field.GetComponent<FieldTile>().Set("ownMat", field.GetComponent<SpriteRenderer>().sharedMaterial).Set("outlineMaterial", new Material(Shader.Find("Sprites/Outline")));
            }
        }
    }
}
