using System.Collections;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class WindowTests : Player
    {
        // A simple window's confirm action runs once, on OK, and not for the next simple window.
        [Fact]
        public void ASimpleWindowsConfirmRunsOnceOnOk()
        {
            Load(Start.Scenes.PreGame);
            LoadWindows(typeof(SimpleWindow));
            var window = WindowManager.instance.GetWindow<SimpleWindow>();
            window.titleLabel = window.gameObject.AddComponent<TextMeshProUGUI>();
            window.messageLabel = new GameObject("Message").AddComponent<TextMeshProUGUI>();
            int confirmed = 0;
            SimpleWindow.ConfirmAction = () => confirmed++;

            WindowManager.instance.AddWindowToQueue<SimpleWindow>(WindowPriority.Normal, new Hashtable { { "title", "t" }, { "message", "m" } });
            Assert.Equal("m", window.messageLabel.text);
            window.Click();
            WindowManager.instance.AddWindowToQueue<SimpleWindow>(WindowPriority.Normal, new Hashtable { { "message", "m2" } });
            window.Click();

            Assert.Equal(1, confirmed);
            Assert.Empty(WindowManager.instance.WindowsQueue);
        }

        // Closing a wait window shown directly leaves the queued windows alone.
        [Fact]
        public void ClosingADirectWaitWindowKeepsTheQueue()
        {
            Load(Start.Scenes.PreGame);
            LoadWindows(typeof(SimpleWindow), typeof(WaitToLoadWindow));
            var simple = WindowManager.instance.GetWindow<SimpleWindow>();
            simple.titleLabel = simple.messageLabel = simple.gameObject.AddComponent<TextMeshProUGUI>();
            WindowManager.instance.AddWindowToQueue<SimpleWindow>(WindowPriority.Normal, new Hashtable { { "message", "m" } });

            WaitToLoadWindow.instance.OpenWindow();
            Assert.True(WaitToLoadWindow.instance.window.activeSelf);
            WaitToLoadWindow.instance.CloseWindow(false);

            Assert.False(WaitToLoadWindow.instance.window.activeSelf);
            Assert.True(WindowManager.instance.IsWindowInQueue<SimpleWindow>());
        }

        // A queued window destroyed meanwhile leaves the queue, and the next window is still queued.
        [Fact]
        public void AWindowAddedAfterAQueuedWindowWasDestroyedIsQueued()
        {
            Load(Start.Scenes.PreGame);
            LoadWindows(typeof(SimpleWindow), typeof(ConfirmWindow), typeof(HoldWindow));
            var simple = WindowManager.instance.GetWindow<SimpleWindow>();
            simple.titleLabel = simple.messageLabel = simple.gameObject.AddComponent<TextMeshProUGUI>();
            WindowManager.instance.AddWindowToQueue<SimpleWindow>(WindowPriority.Normal, new Hashtable { { "message", "m" } });
            WindowManager.instance.AddWindowToQueue<ConfirmWindow>(WindowPriority.Normal);
            Object.DestroyImmediate(WindowManager.instance.GetWindow<ConfirmWindow>().gameObject);

            WindowManager.instance.AddWindowToQueue<HoldWindow>(WindowPriority.Normal);

            Assert.False(WindowManager.instance.IsWindowInQueue<ConfirmWindow>());
            Assert.True(WindowManager.instance.IsWindowInQueue<HoldWindow>());
        }
    }
}
