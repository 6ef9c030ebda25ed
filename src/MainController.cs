/*
 * Keeps the main view and shows the mono filter object; the normal filter simply hides it again.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class MainController : MonoBehaviour
    {
        public MonoBehaviour MyView;
        public GameObject monoFilter;

        public void EnableMonoFilter()
        {
            monoFilter.SetActive(true);
        }

        public void EnableNormalFilter()
        {
            monoFilter.SetActive(false);
        }
    }
}
