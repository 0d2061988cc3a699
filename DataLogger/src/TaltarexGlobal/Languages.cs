/*
 * Language names for the settings spinner; the array order fixes each name's spinner position.
 */
namespace DataLogger.TaltarexGlobal
{
    public static class Languages
    {
        public static readonly string[] locale = new string[] { "English", "German", "Dutch", "Spanish", "French", "Chinese", "Japanese" };
    }
}
