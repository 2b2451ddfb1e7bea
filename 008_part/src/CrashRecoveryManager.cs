/*
 * Keeps a list of control types to skip and detects a previous crash through marker files in the
 * working folder. The skip list is read from netparser.ControlSkipList in the constructor and
 * rewritten in full after each change, while ignored types stay in memory only. CheckForCrash
 * creates netparser.crashed when it is absent, and Dispose deletes it along with
 * netparser.LastControl. A marker still present at the next start therefore means the last run did
 * not end through Dispose. In such a run, RecordLastControl writes the type it is given to
 * netparser.LastControl, so a later check can offer to skip that type.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;

public class CrashRecoveryManager : IDisposable
{
    /// <summary>
    /// Types ignored for this session only; SaveSkipList never writes them to disk.
    /// </summary>
    private Hashtable ignoredControls;

    /// <summary>
    /// Persisted skip set: keys are type names and values are always null, so duplicate names
    /// collapse into one entry.
    /// </summary>
    private Hashtable skippedControls;

    private string workingFolder;

    private int failureCount;

    /// <summary>
    /// Non-zero only after CheckForCrash has found a crash marker; it gates RecordLastControl.
    /// </summary>
    private int recordingEnabled;

    private void LoadSkipList()
    {
        string text = this.workingFolder + "\\netparser.ControlSkipList";
        if (File.Exists(text))
        {
            StreamReader streamReader = File.OpenText(text);
            // Each line becomes one key, so repeated lines load as a single entry.
            for (string text2 = streamReader.ReadLine(); text2 != null; text2 = streamReader.ReadLine())
            {
                this.skippedControls[text2] = null;
            }
            streamReader.Close();
        }
    }

    private void SaveSkipList()
    {
        string text = this.workingFolder + "\\netparser.ControlSkipList";
        if (File.Exists(text))
        {
            // The file is rebuilt from the whole set each time, and Hashtable order is not
            // defined, so line order can change between saves.
            File.Delete(text);
        }
        StreamWriter streamWriter = new StreamWriter(text);
        IDictionaryEnumerator enumerator = this.skippedControls.GetEnumerator();
        if (enumerator.MoveNext())
        {
            do
            {
                streamWriter.WriteLine(enumerator.Key.ToString());
            }
            while (enumerator.MoveNext());
        }
        streamWriter.Flush();
        streamWriter.Close();
    }

    public CrashRecoveryManager(string folder, int checkForCrash)
    {
        this.workingFolder = folder;
        this.ignoredControls = new Hashtable();
        this.skippedControls = new Hashtable();
        this.LoadSkipList();
        if (checkForCrash != 0)
        {
            this.CheckForCrash();
        }
    }

    public void ResetCrashState()
    {
        this.ClearCrashMarkers();
    }

    public void HandleControlFailure(Type controlType, Exception exception, int skipSilently)
    {
        // A non-zero skipSilently stores the assembly-qualified name and saves it at once;
        // otherwise the dialog is shown modally and is given this manager.
        if (skipSilently != 0)
        {
            string assemblyQualifiedName = controlType.AssemblyQualifiedName;
            this.skippedControls[assemblyQualifiedName] = null;
            this.SaveSkipList();
            return;
        }
        new PAIDotNet.CMaliciousControlDialog(controlType, exception, this).ShowDialog();
    }

    public int GetSkipStatus(Type controlType)
    {
        string assemblyQualifiedName = controlType.AssemblyQualifiedName;
        // A type is skipped if its assembly-qualified name is in either set, or if its FullName is
        // in the persisted set. For example, a list line holding only the FullName still matches
        // after the assembly version changes.
        if (this.ignoredControls.ContainsKey(assemblyQualifiedName))
        {
            return 1;
        }
        if (this.skippedControls.ContainsKey(assemblyQualifiedName))
        {
            return 1;
        }
        int result;
        if (!this.skippedControls.Contains(controlType.FullName))
        {
            result = 0;
        }
        else
        {
            result = 1;
        }
        return result;
    }

    public int GetFailureCount()
    {
        return this.failureCount;
    }

    public void SetFailureCount(int count)
    {
        this.failureCount = count;
    }

    public void AddIgnored(string typeName)
    {
        this.ignoredControls[typeName] = null;
    }

    public void AddSkipped(string typeName)
    {
        this.skippedControls[typeName] = null;
        this.SaveSkipList();
    }

    public void CheckForCrash()
    {
        // Recording stays off unless a marker left by an unfinished previous run is found.
        this.recordingEnabled = 0;
        string text = this.workingFolder + "\\netparser.crashed";
        if (File.Exists(text))
        {
            global::System.Resources.ResourceManager resourceManager = new global::System.Resources.ResourceManager("PAIDotNet.StringTable", typeof(ResourceHost).Assembly);
            this.recordingEnabled = 1;
            string text2 = this.workingFolder + "\\netparser.LastControl";
            if (File.Exists(text))
            {
                if (File.Exists(text2))
                {
                    // Only the first line is read, which is the line RecordLastControl wrote; on
                    // Yes, that name joins the skip list and is saved.
                    StreamReader streamReader = File.OpenText(text2);
                    string text3 = streamReader.ReadLine();
                    if (text3 != null && text3.Length != 0)
                    {
                        string @string = resourceManager.GetString("CrashRecoverMessage");
                        string string2 = resourceManager.GetString("CrashRecoverCaption");
                        if (@string != null && string2 != null && MessageBox.Show(string.Format(@string, text3), string2, MessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            this.skippedControls[text3] = null;
                            this.SaveSkipList();
                        }
                    }
                    streamReader.Close();
                    return;
                }
                // The marker is present but no last control was recorded, so only an informational
                // message is shown, and nothing at all if either resource string is missing.
                string string3 = resourceManager.GetString("CrashStepOne");
                string string4 = resourceManager.GetString("CrashRecoverCaption");
                if (string3 != null && string4 != null)
                {
                    MessageBox.Show(string3, string4, MessageBoxButtons.OK);
                    return;
                }
            }
            return;
        }
        // No marker was found, so an empty one is created; a crash before Dispose will then be
        // detected on the next start.
        StreamWriter streamWriter = new StreamWriter(text);
        streamWriter.Flush();
        streamWriter.Close();
    }

    public void ClearCrashMarkers()
    {
        string text = this.workingFolder + "\\netparser.crashed";
        if (File.Exists(text))
        {
            File.Delete(text);
        }
        text = this.workingFolder + "\\netparser.LastControl";
        if (File.Exists(text))
        {
            File.Delete(text);
        }
    }

    public void RecordLastControl(Type controlType)
    {
        if (this.recordingEnabled != 0)
        {
            // The file is replaced on each call, so it holds only the most recent type.
            string text = this.workingFolder + "\\netparser.LastControl";
            if (File.Exists(text))
            {
                File.Delete(text);
            }
            StreamWriter streamWriter = new StreamWriter(text);
            streamWriter.WriteLine(controlType.AssemblyQualifiedName);
            streamWriter.Flush();
            streamWriter.Close();
        }
    }

    protected virtual void ReleaseResources([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            // Deleting the markers here lets the next CheckForCrash treat this run as having ended
            // cleanly.
            this.ClearCrashMarkers();
        }
    }

    public void Dispose()
    {
        this.ReleaseResources(true);
        GC.SuppressFinalize(this);
    }
}
