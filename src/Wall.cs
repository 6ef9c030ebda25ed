using UnityEngine;

namespace Assets.Scripts
{
    public class Wall : MonoBehaviour
    {
        public Transform measureTag;

        // The measurement tag grows with the plan camera's orthographicSize, so that it keeps its
        // size on screen; at size 10 its scale is 1.
        public void UpdateMeasure()
        {
            measureTag.localScale = Vector3.one * (Camera.main.orthographicSize / 10f);
        }
    }
}
