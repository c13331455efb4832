using Start;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class UiTests : Player
    {
        /// <summary>
        /// The RectTransform is given at creation for the UI components; SetParent with false keeps
        /// local values rather than the world position.
        /// </summary>
        static GameObject UiObject(string name, Transform parent = null)
        {
            var go = new GameObject(name, typeof(RectTransform));
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        [Fact]
        public void APanelSlidesOutToItsEndAndBackToItsStart()
        {
            Load(Start.Scenes.PreGame);
            var panel = UiObject("Panel");
            var tween = panel.AddComponent<TweenPositionUI>();
            // Disabled so the tween does not run before the test plays it.
            tween.enabled = false;
            tween.from = new Vector2(0, 0);
            tween.to = new Vector2(300, 0);
            tween.duration = 0.5f;
            int finished = 0;
            tween.AddOnFinished(() => finished++);

            tween.PlayForward();
            Host.Command("frames 20");
            // 20 frames are taken as past the 0.5 s duration, so the panel sits at its end point.
            Assert.Equal(new Vector2(300, 0), panel.GetComponent<RectTransform>().anchoredPosition);
            Assert.Equal(1, finished);

            tween.PlayReverse();
            Host.Command("frames 20");
            // Reversing brings the tween's value back to from.
            Assert.Equal(new Vector2(0, 0), tween.value);
        }

        [Fact]
        public void AnItemFadesOutWithItsTextKeepingTheirColours()
        {
            Load(Start.Scenes.PreGame);
            var item = UiObject("Item");
            var image = item.AddComponent<Image>();
            image.color = new Color(1f, 0.5f, 0f, 1f);
            var text = UiObject("Count", item.transform).AddComponent<TextMeshProUGUI>();
            var tween = item.AddComponent<TweenAlphaUI>();
            tween.enabled = false;
            tween.from = 1f;
            tween.to = 0f;
            tween.duration = 0.5f;

            // Reset first so the fade starts from full alpha.
            tween.ResetToBeginning();
            tween.PlayForward();
            Host.Command("frames 20");

            // Only alpha changes; the image keeps its orange RGB.
            Assert.Equal(new Color(1f, 0.5f, 0f, 0f), image.color);
            // The child text fades along with the item.
            Assert.Equal(0f, text.color.a);
        }

        [Fact]
        public void ATappedRewardShowsItsTipUntilTappedAgain()
        {
            Load(Start.Scenes.PreGame);
            var canvas = UiObject("canvas");
            var reward = UiObject("Reward", canvas.transform);
            reward.AddComponent<Image>();
            var tipCollider = reward.AddComponent<TipCollider>();
            tipCollider.message = "Wood: builds houses";
            var tipPrefab = UiObject("TipPrefab");
            var prefabTip = tipPrefab.AddComponent<TipWindowUI>();
            prefabTip.label = UiObject("Label", tipPrefab.transform).AddComponent<TextMeshProUGUI>();
            // The prefab has no parent, so a tip found under the canvas can only be the copy the
            // tap made.
            tipCollider.tipPrefab = tipPrefab;

            Host.Tap(reward);
            TipWindowUI tip = canvas.GetComponentInChildren<TipWindowUI>();
            Assert.NotNull(tip);
            Assert.Equal("Wood: builds houses", tip.label.text);

            Host.Tap(reward);
            // A second tap removes the tip.
            Assert.Null(canvas.GetComponentInChildren<TipWindowUI>());
        }

        [Fact]
        public void ADisabledTipColliderShowsNoTip()
        {
            Load(Start.Scenes.PreGame);
            var canvas = UiObject("canvas");
            var item = UiObject("Item", canvas.transform);
            item.AddComponent<Image>();
            var tipCollider = item.AddComponent<TipCollider>();
            tipCollider.message = "hidden";
            tipCollider.tipPrefab = UiObject("TipPrefab");
            tipCollider.tipPrefab.AddComponent<TipWindowUI>();
            // Disabled, the collider must ignore the tap.
            tipCollider.enabled = false;

            Host.Tap(item);

            Assert.Null(canvas.GetComponentInChildren<TipWindowUI>());
        }

        [Fact]
        public void AQuestListShowsArrowsOnlyTowardItsHiddenItems()
        {
            Load(Start.Scenes.PreGame);
            var list = UiObject("QuestList");
            list.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
            var scroll = list.AddComponent<ScrollRect>();
            scroll.content = UiObject("Content", list.transform).GetComponent<RectTransform>();
            // Content 300 high in a 100 high view leaves 200 to scroll.
            scroll.content.sizeDelta = new Vector2(100, 300);
            var up = new GameObject("Up");
            var down = new GameObject("Down");
            var indicator = list.AddComponent<ScrollArrowIndicator>();
            // The fields are private, so they are set by reflection; the names must match the
            // fields exactly.
            foreach (var field in new[] { ("scrollRect", (object)scroll), ("arrowUp", up), ("arrowDown", down) })
                typeof(ScrollArrowIndicator).GetField(field.Item1, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(indicator, field.Item2);

            // A normalized position of 1 is the top: only items below are hidden.
            scroll.verticalNormalizedPosition = 1f;
            // ArrowUpdate is called directly instead of waiting a frame.
            indicator.ArrowUpdate();
            Assert.False(up.activeSelf);
            Assert.True(down.activeSelf);

            // 0 is the bottom: only items above are hidden.
            scroll.verticalNormalizedPosition = 0f;
            indicator.ArrowUpdate();
            Assert.True(up.activeSelf);
            Assert.False(down.activeSelf);
        }
    }
}
