/*
 * Gives the program's data folder under the user's application-data folder, and the program's name
 * and version from the assembly's metadata.
 */
namespace Valmetix
{
    using System;
    using System.IO;
    using System.Reflection;

    public static class StorageHelper
    {
        public static string DataFolder { get; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Valmetix");

        /// <summary>
        /// Product and version of the program, e.g. "Valmetix 1.0.0"; useAssemblyVersion gives the
        /// four-part assembly version.
        /// </summary>
        public static string GetSoftwareNameVersion(bool useAssemblyVersion)
        {
            Assembly assembly = typeof(StorageHelper).Assembly;
            Version version = assembly.GetName().Version;
            string product = assembly.GetCustomAttribute<AssemblyProductAttribute>().Product;
            return product + " " + (useAssemblyVersion ? version.ToString() : version.ToString(3));
        }
    }
}
