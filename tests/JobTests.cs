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
    }
}
