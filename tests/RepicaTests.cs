using TMPro;
using UnityEngine;
using Start;
using Xunit;

namespace Game.Tests
{
    public class RepicaTests : Player
    {
        [Fact]
        public void AHeroLineShowsBesideTheHeroThenGoesAway()
        {
            // The PreGame scene is used, so no world is loaded.
            Load(Start.Scenes.PreGame);
            var hero = new GameObject("Hero");
            var bubble = new GameObject("UIReplicaBackground");
            var container = bubble.AddComponent<RepicaContainer>();
            var text = new GameObject("Text").AddComponent<TextMeshPro>();
            text.transform.SetParent(bubble.transform, false);
            // The bubble is built in code, so its private text field is set by reflection;
            // renaming the field breaks this test.
            typeof(RepicaContainer).GetField("replicaText", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(container, text);

            container.Reparent(hero.transform, new Vector3(0, 1.5f, 0), "Hello!", 1f);

            Assert.Same(hero.transform, bubble.transform.parent);
            Assert.Equal(new Vector3(0, 1.5f, 0), bubble.transform.localPosition);
            Assert.Equal("Hello!", text.text);
            Host.Command("frames 40");
            // The Unity equality operator is what makes a destroyed object equal null, which
            // Assert.Null would not see.
            Assert.True(bubble == null);
        }
    }
}
