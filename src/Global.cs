/*
 * Builds pack URIs for resource files compiled into this assembly. The effects use it to locate
 * their shader files.
 */
using System;

namespace GpuBasedCustomEffect
{
    static class Global
    {
        #region URI helpers

        /// <summary>
        /// Provides a uri to a ReferencedAssembly.
        /// </summary>
        /// <param name="relativeFile">the relative path of the file</param>
        public static Uri MakePackUri(string relativeFile)
        {
            string uriString = "pack://application:,,,/" + Global.AssemblyShortName +
                ";component/" + relativeFile;
            return new Uri(uriString);
        }

        static string _assemblyShortName;
        public static string AssemblyShortName
        {
            get
            {
                if (_assemblyShortName == null)
                {
                    // Takes the simple name before the first comma of the full name and caches it
                    // on first use.
                    _assemblyShortName = typeof(Global).Assembly.FullName.Split(',')[0];
                }
                return _assemblyShortName;
            }
        }
        #endregion
    }
}
