/*
 * Stand-in for the code's hidden string table, which is not part of this source: GetString
 * returns the id itself as text. What needs the real strings (the update's folder names and its
 * zip test) does not work with it.
 */
namespace AppConfig
{
    internal static class FeatureFlags
    {
        public static string GetString(int id)
        {
            return id.ToString();
        }
    }
}
