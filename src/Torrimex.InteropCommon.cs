using System;
using System.IO;

namespace Torrimex.InteropCommon
{
    public static class ModuleChecker
    {
        /// <summary>
        /// Whether the native module stands in the application's base directory, where
        /// DllImport finds it.
        /// </summary>
        public static bool Exists(string moduleFileName)
        {
            return File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, moduleFileName));
        }
    }
}
