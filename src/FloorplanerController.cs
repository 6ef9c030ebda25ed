/*
 * Publishes itself as the static Instance on Awake and clears it again on OnDestroy.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class FloorplanerController : MonoBehaviour
    {
        public static FloorplanerController Instance;

        void Awake()
        {
            Instance = this;
        }

        void OnDestroy()
        {
            Instance = null;
        }
    }
}
