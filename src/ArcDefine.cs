/*
 * Holds one version name as a string constant.
 */
namespace Assets.Scripts
{
    public static class ArcDefine
    {
        public const string AIMR = "AIMR";
    }
}
