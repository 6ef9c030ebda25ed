/*
 * Holds a reference to the design layout view.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class DesignLayoutController : MonoBehaviour
    {
        public DesignLayoutView dlv;
    }
}
