/*
 * Pairs a version string with its description text; holds no logic.
 */
namespace Update.Common
{
    public class UpdateInfo
    {
        public string Version { get; set; }
        public string Describe { get; set; }
    }
}
