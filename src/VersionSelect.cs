/*
 * One shared object holding the chosen version string, which is null until set.
 */
namespace Assets.Scripts
{
    public class VersionSelect
    {
        public static readonly VersionSelect Instance = new VersionSelect();

        public string Version;
    }
}
