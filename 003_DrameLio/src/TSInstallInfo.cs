using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.IO;
using System.Xml;

using Microsoft.Win32;

namespace DrameLio
{
    /// <summary>
    /// Finds Studio installs through the Windows Installer API, the registry, or a settings.xml
    /// file next to this assembly.
    /// </summary>
    internal class TSInstallInfo
    {
        /// <summary>
        /// Gets all installation paths.
        /// </summary>
        /// <param name="paths"></param>
        public static void GetInstallLocations(List<string> paths)
        {
            int pathLength = 1024;
            StringBuilder path = new StringBuilder(pathLength);
            // 39 characters hold a braced 38-character product code plus the terminating null.
            StringBuilder sbProductCode = new StringBuilder(39);
            // Passed as the upgrade code to MsiEnumRelatedProducts, so every product sharing it is
            // listed.
            string studio17 = "{55E88984-34C7-4B01-A9C3-8EE73C086709}";

            int i = 0;
            int er = 0;
            // The loop ends on the first nonzero result from either call, and paths found before
            // that stay in the list. If there is no related product, paths is left unchanged.
            while (er == 0)
            {
                // i is the 0-based index into the related products. Any nonzero result, including
                // no more items, stops the scan.
                er = MSIApi.MsiEnumRelatedProducts(studio17, 0, i, sbProductCode);
                if (er != 0)
                {
                    return;
                }

                // pathLength is in/out: MsiGetProductInfo overwrites it with the copied length, so
                // it must be reset to the capacity before each call.
                pathLength = path.Capacity;
                er = MSIApi.MsiGetProductInfo(
                    sbProductCode.ToString(),
                    "InstallLocation",
                    path, ref pathLength);

                // A product whose location cannot be read, for example because it is longer than
                // the buffer, ends the scan instead of being skipped.
                if (er != 0)
                {
                    return;
                }

                // Entries are appended to what the caller already put in paths.
                paths.Add(path.ToString());
                i++;
            }
        }

        /// <summary>
        /// Gets the Studio install location using MSI or registry entry.
        /// </summary>
        /// <returns>Install location of the Studio if installed; otherwise null.</returns>
        public static string GetInstallLocation()
        {
            int pathLength = 1024;
            StringBuilder path = new StringBuilder(pathLength);
            // Used directly as a product code here, not as an upgrade code.
            string studio21 = "{399F2130-59E1-11DF-9F46-8091DFD72085}";

            // First try the MSI API to retrieve the installation entry
            int er = MSIApi.MsiGetProductInfo(
                studio21,
                "InstallLocation",
                path, ref pathLength);
            // 0 is ERROR_SUCCESS.
            if (er == 0)
            {
                return path.ToString();
            }

            // Last try the registry since it is not always possible to get the installation path using MSI
            string regPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
            // The key is named after the product code. Without an explicit registry view, a 32-bit
            // process on 64-bit Windows reads the redirected branch.
            RegistryKey regKey = Registry.LocalMachine.OpenSubKey(regPath + studio21);
            // Returns null when the key is missing or when the value is not a string.
            return (regKey != null) ? regKey.GetValue("InstallLocation") as string : null;
        }

        /// <summary>
        /// Reads settings.xml beside this assembly. The last InstallLocation element wins, and the
        /// result is null if the file is missing or unreadable.
        /// </summary>
        public static string GetInstallLocationFromFile()
        {
            string strInstallLocation = null;

            XmlTextReader reader = null;

            try
            {
                string directory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                reader = new XmlTextReader(Path.Combine(directory, "settings.xml"));
                // With no resolver, external resources such as DTDs are not fetched.
                reader.XmlResolver = null;

                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element && reader.Name == "InstallLocation")
                    {
                        // An empty element yields an empty string, and each later match overwrites
                        // the earlier one.
                        strInstallLocation = reader.ReadString();
                    }
                }
            }
            catch (XmlException)
            {
                // Do nothing if there is a conversion error
            }
            catch (Exception)
            {
                // Do nothing if there is an error
            }
            finally
            {
                // reader stays null if the failure happened before it was created.
                if (reader != null)
                {
                    reader.Close();
                }
            }

            return strInstallLocation;
        }
    }
}
