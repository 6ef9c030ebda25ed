/*
 * Holds the design layout's AINow button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts
{
    public class DesignLayoutView : MonoBehaviour
    {
        public Button AINowBtn;
    }
}
