/*
 * Holds the design page's parts and shows or hides them: the floor graphics, the doors with the
 * adjoining walls, and the property and menu panels. It also remembers what a click hit and turns
 * every wall's measure tag.
 */
using Assets.Scripts.CameraControl;
using UnityEngine;

namespace Assets.Scripts
{
    public class DesignController : MonoBehaviour
    {
        public enum DesignStepEnum
        {
            Officeroom
        }

        public DesignLayoutController dlc;
        public DesignStepEnum DesignStep;

        public GameObject floorGraphics;
        public GameObject doors;
        public GameObject adjoiningWalls;
        public GameObject propertyPanel;
        public GameObject menuPanel;

        // What the last click hit.
        public GameObject Selected;

        public void ShowFloorGraphics(bool show)
        {
            floorGraphics.SetActive(show);
        }

        public void Cam3Dtouch(TouchObject touchObject, bool isClick)
        {
            if (isClick)
            {
                // An empty hit has a null transform, so a click on nothing clears Selected.
                // Touches that are not clicks leave it unchanged.
                Selected = touchObject.RaycastHit.transform ? touchObject.RaycastHit.transform.gameObject : null;
            }
        }

        public void HideUI(bool hidePropertyPanel, bool hideMenuPanel)
        {
            // This only hides: passing false leaves a panel as it was rather than showing it
            // again.
            if (hidePropertyPanel)
                propertyPanel.SetActive(false);
            if (hideMenuPanel)
                menuPanel.SetActive(false);
        }

        public void RotateWall3DTag(float degrees)
        {
            foreach (var wall in Floorplaner.Instance.AllWalls)
            {
                // The turn is about the world up axis and adds to earlier turns, so two calls of
                // 45 leave a tag at 90.
                wall.measureTag.Rotate(Vector3.up, degrees, Space.World);
            }
        }

        public void SetDoorAndAdjWall(bool door, bool adjWall)
        {
            doors.SetActive(door);
            adjoiningWalls.SetActive(adjWall);
        }
    }
}
