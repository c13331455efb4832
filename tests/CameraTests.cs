using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The player moves and zooms the world's camera (scene "4" as a test builds it).</summary>
    public class CameraTests : Player
    {
        /// <summary>
        /// Set by the scene builder on each Load, so every test gets a fresh camera.
        /// </summary>
        Camera camera;

        public CameraTests()
        {
            // Scene "4" is replaced with just a camera and App, so no map content moves the view.
            PlayerLoop.RegisterScene("4", scene =>
            {
                var cameraObject = new GameObject("Main Camera") { tag = "MainCamera" };
                camera = cameraObject.AddComponent<Camera>();
                camera.orthographic = true;
                camera.orthographicSize = 5f;
                var control = cameraObject.AddComponent<CameraControl>();
                // The view must stay inside the box from (-20, 10) to (20, -10).
                control.clampTopLeft = new Vector2(-20f, 10f);
                control.clampRightBottom = new Vector2(20f, -10f);
                cameraObject.AddComponent<CameraScale>();
                // App is needed because the drag test disables the camera through App.instance.
                new GameObject("App").AddComponent<App>();
            });
            Load("4");
        }

        /// <summary>
        /// Takes three frames: press at from, move held to `to`, release. The camera moves opposite
        /// to the pointer, so dragging left raises x.
        /// </summary>
        static void Drag(Vector3 from, Vector3 to)
        {
            Input.SetMouse(from, true);
            PlayerLoop.RunFrame();
            Input.SetMouse(to, true);
            PlayerLoop.RunFrame();
            Input.SetMouse(to, false);
            PlayerLoop.RunFrame();
        }

        [Fact]
        public void DraggingMovesTheCameraUnlessTheGameStopsIt()
        {
            // 128 pixels of a 1280x720 screen showing 10 units high: 128 * 10 / 720 units.
            Drag(new Vector3(640, 360), new Vector3(512, 360));
            // 128 * 10 / 720 ≈ 1.778 units.
            Assert.Equal(128f * 10f / 720f, camera.transform.position.x, 3);

            App.instance.EnableDisableCamera(false);
            Drag(new Vector3(640, 360), new Vector3(512, 360));
            // Still ≈ 1.778: the second drag moved nothing while the camera was off.
            Assert.Equal(128f * 10f / 720f, camera.transform.position.x, 3);
        }

        [Fact]
        public void TheViewStaysInsideTheMap()
        {
            var farAway = new GameObject("Far") { transform = { position = new Vector3(100f, -100f, 0f) } };
            Camera.main.GetComponent<CameraControl>().CenterToGameObject(farAway, false, 0f);

            // The view is 5 * 16/9 units wide each side and 5 high: its corner sits on (20, -10).
            Assert.Equal(20f - 5f * 1280f / 720f, camera.transform.position.x, 3);
            Assert.Equal(-10f + 5f, camera.transform.position.y, 3);
        }

        [Fact]
        public void SpreadingTwoFingersZoomsInAndTellsTheClouds()
        {
            float told = 0;
            CameraScale.cameraDelegate listener = scale => told = scale;
            CameraScale.OnCamera += listener;
            // OnCamera is static, so the listener is removed even if a frame throws; otherwise it
            // outlives this test.
            try
            {
                // The fingers are 100 px apart, then 200. The spread doubles, so the size halves
                // from 5 to 2.5, and the clouds get 2.5 / 5 = 0.5.
                Input.SetTouches(new Vector2(600, 360), new Vector2(700, 360));
                PlayerLoop.RunFrame();
                Input.SetTouches(new Vector2(600, 360), new Vector2(800, 360));
                PlayerLoop.RunFrame();
                // No touches ends the gesture.
                Input.SetTouches();
                PlayerLoop.RunFrame();
            }
            finally { CameraScale.OnCamera -= listener; }

            Assert.Equal(2.5f, camera.orthographicSize, 3);
            Assert.Equal(0.5f, told, 3);
            // The static cloud scale keeps the last scale sent.
            Assert.Equal(0.5f, CameraScale.currentCloudScale, 3);
        }
    }
}
