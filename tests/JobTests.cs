using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class JobTests
    {
        [Fact]
        public void OneFingerDragPansThePlan()
        {
            var scene = new Scene(null);
            scene.Frame("began 960 540");
            scene.Frame("moved 1014 594");

            Vector3 position = scene.Camera.transform.position;
            Assert.Equal(-1, position.x, 2);
            Assert.Equal(-1, position.z, 2);
        }

        [Fact]
        public void DoubleTapOnTheFloorWalksThere()
        {
            var scene = new Scene(null);
            scene.Frame("3d");
            for (int i = 0; i < 20; i++)
                scene.Frame("");
            scene.Frame("began 960 100");
            scene.Frame("ended 960 100");
            scene.Frame("began 960 100");
            scene.Frame("ended 960 100");

            Vector3 position = scene.Body.transform.position;
            Assert.Equal(0, position.x, 2);
            Assert.Equal(1.5f, position.y, 2);
            Assert.Equal(3.19f, position.z, 2);
        }
    }
}
