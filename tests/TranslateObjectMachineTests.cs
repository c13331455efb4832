using StateMachine;
using Xunit;

namespace Game.Tests
{
    public class TranslateObjectMachineTests : Player
    {
        [Fact]
        public void AStatesCallbacksRunOnlyWhenItIsSetAndResetDropsThem()
        {
            var machine = TranslateObjectMachine.Instance;
            machine.Reset();
            int calls = 0;
            machine.InitCallbackForState(TranslateState.Translate, () => calls++);

            machine.SetState(TranslateState.Default);
            Assert.Equal(0, calls);
            machine.SetState(TranslateState.Translate);
            Assert.Equal(1, calls);
            Assert.Equal(TranslateState.Translate, machine.CurState);

            machine.Reset();
            Assert.Equal(TranslateState.Disabled, machine.CurState);
            machine.SetState(TranslateState.Translate);
            Assert.Equal(1, calls);
        }
    }
}
