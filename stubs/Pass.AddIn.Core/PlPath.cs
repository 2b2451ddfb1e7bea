// Stand-in for the host library's path helper (PassLib.PlPath): the member the help-project
// parser calls.
namespace PassLib
{
    public static class PlPath
    {
        /// <summary>
        /// True for a path with a drive letter or a leading separator (also a UNC path); help
        /// projects written on Windows use backslashes.
        /// </summary>
        public static bool IsAbsolutePath(string path)
        {
            return (path.Length > 1 && path[1] == ':') || path.StartsWith("\\") || path.StartsWith("/");
        }
    }
}
