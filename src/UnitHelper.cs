using UnityEngine;

namespace Assets.Plugins.UnitHelper
{
    public static class UnitHelper
    {
        // Where the platform reports dpi 0, 300 is assumed.
        public static float InchesToScreenUnits(float inches)
        {
            return inches * (Screen.dpi == 0 ? 300f : Screen.dpi);
        }
    }
}
