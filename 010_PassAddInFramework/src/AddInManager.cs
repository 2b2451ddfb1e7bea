using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting;
using System.Security;
using Pass.AddIn.Core;

namespace Pass.AddIn.Framework
{
    /// <summary>
    /// Holds all discovered add-ins. A descriptor's position in the list is the index that the host
    /// uses for every call.
    /// </summary>
    internal static class AddInManager
    {
        static AddInManager()
        {
            // The folder of this framework assembly. Isolated domains use it as their
            // ApplicationBase.
            FrameworkLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        private static List<AddInDescriptor> _descriptors = null;
        private static string _rootPath = null;
        private static CPAIApplicationTools _collectorAppTools = null;

        internal static readonly string FrameworkLocation;

        #region Add-In Management
        /// <summary>
        /// Retrieves the Root directory that all Add-Ins are located
        /// </summary>
        public static string RootPath
        {
            get { return _rootPath; }
        }

        /// <summary>
        /// Sets the root path for where the Framework will locate Add-Ins
        /// </summary>
        /// <param name="path">Path to locate Add-Ins in.</param>
        public static void SetAddInRootPath(string path)
        {
            if (!Directory.Exists(path))
            {
                throw new DirectoryNotFoundException("Add-In Root Path does not exsist.");
            }

            _rootPath = path;
        }

        /// <summary>
        /// Determines what Add-Ins exist and constructs the Framework required information to load Add-Ins
        /// </summary>
        public static void DetermineAddIns(CPAIApplicationTools collectorAppTools)
        {
            string root_path = _rootPath;
            _collectorAppTools = collectorAppTools;

            // Retrieve all Add-In configuration settings that exist in the Add-In Root Directory
            string[] config_files = Directory.GetFiles(root_path, "*.paiconfig", SearchOption.AllDirectories);
            _descriptors = new List<AddInDescriptor>();

            int add_in_index = 0;
            foreach (string file in config_files)
            {
                // Ignore files installed in directories ending in '$'
                if (Path.GetDirectoryName(file).EndsWith("$")) {
                    continue;
                }

                // For each Add-In configuration find and create Descriptors for that Add-In
                try
                {
                    // Add-In Configuration Information
                    ConfigFileInfo settings = new ConfigFileInfo(file);
                    // The index only advances for enabled add-ins, so indices stay contiguous. A
                    // failing or disabled config uses up no index.
                    AddInDescriptor descriptor = new AddInDescriptor(settings, add_in_index);

                    if (descriptor.IsEnabled)
                    {
                        _descriptors.Add(descriptor);
                        add_in_index++;
                    }
                }
                catch (Exception ex)
                {
                    string error_msg = string.Format("Error while detecting Add-Ins. {0}", ex.Message);
                    // A broken config is logged and skipped, so the other add-ins still load.
                    collectorAppTools.WriteLog(error_msg, ATLogType.atlogError);
                }
            }
        }

        /// <summary>
        /// Retrieves the token of the specified Add-In.
        /// </summary>
        /// <returns>AddInToken used by PAI to identify the specified Add-In.</returns>
        public static AddInToken GetAddInToken(int index)
        {
            // A negative index is not checked here and makes the list indexer throw.
            if (index >= _descriptors.Count)
            {
                return null;
            }

            AddInDescriptor desc = _descriptors[index];
            return desc.ToToken();
        }
        #endregion

        #region AddInManager for PAI
        /// <summary>
        /// Request an Add-In Component from a specific Add-In.
        /// </summary>
        /// <typeparam name="T">An AddInComponent type.</typeparam>
        /// <param name="index">The index of the Add-In.</param>
        /// <returns>The requested component instance.</returns>
        public static T RequestAddInComponent<T>(int index) where T : AddInComponent
        {
            // A negative index stands for "no add-in" and quietly returns null.
            if (index < 0)
            {
                return default(T);
            }

            try
            {
                // An index past the end throws here. The exception is logged and null is returned,
                // so callers never see an exception.
                return _descriptors[index].RequestComponent<T>();
            }
            catch (Exception ex)
            {
                if (_collectorAppTools != null)
                {
                    string error_msg = string.Format("Error while requesting Add-In Component. {0}", ex.Message);
                    _collectorAppTools.WriteLog(error_msg, ATLogType.atlogError);
                }
            }

            return default(T);
        }

        /// <summary>
        /// Determines whether a method is not implemented by the add-in.
        /// </summary>
        /// <param name="index">The index of the add-in</param>
        /// <param name="method">The method to check if implemented.</param>
        public static bool DisregardMethod(int index, string method)
        {
            // A negative index reports the method as implemented, so the host does not skip it. An
            // unknown index past the end reports it as not implemented.
            if (index < 0)
            {
                return false;
            }

            if (index >= _descriptors.Count)
            {
                return true;
            }

            // The list holds method names only. Overloads that share a name count as a single
            // entry.
            return !_descriptors[index].ImplementationList.Contains(method);
        }

        /// <summary>
        /// Initializes an Add-In component.
        /// </summary>
        /// <param name="index">The index of the add-in.</param>
        /// <param name="apptools">The CPAIApplicationTools instance for the CPAIAddIn.</param>
        /// <param name="addin">The CPAIAddIn instance that was created.</param>
        public static void InitializeAddIn(int index, CPAIApplicationTools apptools, CPAIAddIn addin)
        {
            if ( (index < 0) ||(index >= _descriptors.Count) )
            {
                return;
            }

            _descriptors[index].Initialize(apptools, addin);
        }

        /// <summary>
        /// Unloads the Add-In from memory.
        /// </summary>
        /// <param name="index">The index of the Add-In to Unload.</param>
        public static void UnloadAddIn(int index)
        {
            if ((index < 0) || (index >= _descriptors.Count))
            {
                return;
            }

            _descriptors[index].Unload();
        }
        #endregion
    }

    /// <summary>
    /// V6 Compatibility token
    /// </summary>
    internal class AddInToken
    {
        private string _path;
        private int _index;

        public string Path
        {
            get { return _path; }
        }

        public int Index
        {
            get { return _index; }
        }

        public AddInToken(int index, string path)
        {
            _index = index;
            _path = path;
        }
    }
}
