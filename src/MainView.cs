/*
 * Holds the transform of the design page.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class MainView : MonoBehaviour
    {
        public Transform DesignPage;
    }
}
