/*
 * Finds the test project directory from the compile-time path of this source file, and the src
 * directory that sits beside it.
 */
using System.IO;
using System.Runtime.CompilerServices;

namespace AppCms.Tests
{
    public static class Site
    {
        public static readonly string Project = Path.GetDirectoryName(Here());
        public static readonly string Root = Path.Combine(Path.GetDirectoryName(Project), "src");

        private static string Here([CallerFilePath] string path = null)
        {
            return path;
        }
    }
}
