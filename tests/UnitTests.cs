using System.Collections.Generic;
using Observable;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class UnitTests : Player
    {
        /// <summary>
        /// The BoxCollider gives the tap's raycast something to hit. The Unit's sid and data come
        /// from the given UnitData.
        /// </summary>
        static Unit MakeUnit(UnitData data)
        {
            var go = new GameObject("unit");
            go.AddComponent<Replace>();
            go.AddComponent<BoxCollider>();
            var unit = go.AddComponent<Unit>();
            unit.sid = data.sid;
            unit.type = "building";
            unit.unitData = data;
            return unit;
        }

        [Fact]
        public void TapOnAUnitClicksItUnlessClicksAreBlocked()
        {
            Load(Start.Scenes.PreGame);
            Camera camera = Camera.main;
            // The unit sits at the origin, so an orthographic camera at z -10 keeps it in view for
            // the tap.
            camera.orthographic = true;
            camera.transform.position = new Vector3(0, 0, -10);
            new GameObject("RaycastThrow").AddComponent<RaycastThrow>();
            var unit = MakeUnit(new UnitData { id = 1, sid = "12" });
            int clicks = 0;
            unit.ClickEvent += (o, e) => clicks++;
            // One frame lets the new objects start before the first tap.
            PlayerLoop.RunFrame();

            // While clicks are blocked, the tap must neither raise ClickEvent nor count. The block
            // is lifted before the second tap.
            ClickBlock.Blocked(true);
            Start.Host.Tap(unit.gameObject);
            Assert.Equal(0, clicks);
            ClickBlock.Blocked(false);
            Start.Host.Tap(unit.gameObject);
            Assert.Equal(1, clicks);
            Assert.Same(unit.gameObject, RaycastThrow.Instance.pickedUnit);
        }

        /// <summary>
        /// Subscribes to StartProduct only. The skip field decides what CheckForSkip answers, so
        /// one recorder covers both filters.
        /// </summary>
        class Recorder : IObserver
        {
            public readonly List<UnitEventType> seen = new List<UnitEventType>();
            public bool skip;
            public void HandleEvent(Unit unit, UnitEventType type) { seen.Add(type); }
            public IList<UnitEventType> GetListForSubscribe() { return new List<UnitEventType> { UnitEventType.StartProduct }; }
            public bool CheckForSkip(Unit unit, UnitEventType type) { return skip; }
        }

        [Fact]
        public void AUnitsEventReachesOnlyObserversSubscribedToItThatDoNotSkipIt()
        {
            var recorder = new Recorder();
            // GlobalObservable.Instance is shared, so the recorder is removed in finally even when
            // a push throws.
            GlobalObservable.Instance.AddObserver(recorder);
            try
            {
                var unit = new GameObject("unit").AddComponent<Unit>();
                unit.Push(EventDrivenCore.PushTriggers.StartProduct);
                // FinishProduct is not in the recorder's list, so it is not recorded.
                unit.Push(EventDrivenCore.PushTriggers.FinishProduct);
                recorder.skip = true;
                unit.Push(EventDrivenCore.PushTriggers.StartProduct);
            }
            finally
            {
                GlobalObservable.Instance.RemoveObserver(recorder);
            }
            // Only the first push gets through. The third is skipped because skip was set.
            Assert.Equal(new[] { UnitEventType.StartProduct }, recorder.seen);
        }

        [Fact]
        public void APersonageSentOnAMissionIsBusyUntilTheTeamLeavesTheHouse()
        {
            var manager = new GameObject("InstanceManager").AddComponent<InstanceManager>();
            new GameObject("UserController").AddComponent<UserController>();
            var house = new GameObject("house").AddComponent<Instance>();
            house.sid = "100";

            house.Go(new InstanceRoomData(100, 1000, new List<int> { 15 }));
            Assert.True(manager.IsPersonageBusy(15));

            // clearUnits stands for the team leaving the house, which frees personage 15 again.
            house.clearUnits();
            Assert.False(manager.IsPersonageBusy(15));
        }
    }
}
