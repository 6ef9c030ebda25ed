/*
 * Keeps the list of all walls and publishes itself as Instance when Awake runs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts
{
    public class Floorplaner : MonoBehaviour
    {
        public static Floorplaner Instance;

        public List<Wall> AllWalls = new List<Wall>();

        void Awake()
        {
            Instance = this;
        }
    }
}
