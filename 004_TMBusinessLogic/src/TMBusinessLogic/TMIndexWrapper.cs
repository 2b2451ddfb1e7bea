using System;
using System.Collections.Generic;
using System.Threading;



namespace TMBusinessLogic
{
    /// <summary>
    /// Owns one native TranslationMemory. Every public operation except Dispose locks this
    /// instance, so Build or Load cannot free the memory while a query is using it.
    /// </summary>
    public  class TMIndexWrapper : IDisposable
    {
        /// <summary>
        /// Null until Build or Load, and null again after Dispose. Save and the queries pass it on
        /// unchecked.
        /// </summary>
        private unsafe TranslationMemory* tm;

        //***************************************************************
        //* Constructor: <none>
        //***************************************************************      
        public unsafe TMIndexWrapper()
        {
            tm = (TranslationMemory*)0;
        }

        //***************************************************************
        //* Method:      ReleaseResources
        //* FullName:    TMIndexWrapper.ReleaseResources
        //* Access:      private
        //* Description: Releases the resources of Index
        //* Parameter:   None
        //* Returns:     None
        //***************************************************************        
        private unsafe void ReleaseResources()
        {
            // Setting tm to null afterwards makes repeated calls do nothing, so the memory is
            // never disposed twice.
            if (tm != null)
            {
                TranslationMemory* translationMemory = tm;
                void* result;
                if (translationMemory != null)
                {
                    result = Module1.DisposeTranslationMemory(translationMemory, 1u);
                }
                else
                {
                    result = (void*)null;
                }
                tm = null;
            }
            return;
        }

        //***************************************************************
        //* Method:      Build
        //* FullName:    TMIndexWrapper.Build()
        //* Description: Builds the Index from the given segments
        //* Parameter:   Segments: The source texts; the results are positions in this list
        //* Returns:     None
        //***************************************************************
        public unsafe void Build(IList<System.String> Segments)
        {
            try
            {
                // Locks on the instance itself, so outside code that locks the same object also
                // blocks these calls.
                Monitor.Enter(this);
                // The old memory is released before the new one is allocated, so rebuilding does
                // not leak the previous index.
                ReleaseResources();
                tm = Module1.InitTranslationMemory((TranslationMemory*)Module1.AllocateArray(128u));
                DocumentSet documentSet;
                // Query results are positions in Segments, so callers must keep this list in the
                // same order to map results back.
                Module1.SetDocumentSetSegments(&documentSet, Segments);
                Module1.BuildTranslationMemory(tm, &documentSet);
                // The document set is a local that lives only for this build.
                Module1.DisposeDocumentSet(&documentSet);
            }
            finally { Monitor.Exit(this); }
        }

        //***************************************************************
        //* Method:      Load
        //* FullName:    TMIndexWrapper.Load()
        //* Description: Loads the Index files from a folder
        //* Parameter:   FolderPath: The folder of the Index files
        //* Returns:     True or False
        //***************************************************************
        public unsafe bool Load(System.String FolderPath)
        {
            try
            {
                Monitor.Enter(this);
                // The current index is discarded even if the load below fails. In that case tm
                // keeps the freshly initialised memory, not the old index.
                ReleaseResources();
                tm = Module1.InitTranslationMemory((TranslationMemory*)Module1.AllocateArray(128u));
                return Module1.LoadTranslationMemory(tm, FolderPath);
            }
            finally { Monitor.Exit(this); }
        }

        //***************************************************************
        //* Method:      Save
        //* FullName:    TMIndexWrapper.Save()
        //* Description: Saves the Index files in an existing folder
        //* Parameter:   FolderPath: The folder of the Index files
        //* Returns:     True or False
        //***************************************************************
        public unsafe bool Save(System.String FolderPath)
        {
            try
            {
                Monitor.Enter(this);
                // No check on tm: an instance never built or loaded passes null to the native
                // save.
                return Module1.SaveTranslationMemory(tm, FolderPath);
            }
            finally { Monitor.Exit(this); }
        }

        //***************************************************************
        //* Method:      GetMatchingResult
        //* FullName:    TMIndexWrapper.GetMatchingResult()
        //* Description: Returns the Index Result for a given text to be matched
        //* Parameter:   QueryString: The source text
        //* Returns:     List of FileID+SegmentNo of the matching Segments
        //***************************************************************          

        public unsafe List<int> GetMatchingResult(System.String QueryString)
        {
            List<int> List = null;

            try
            {
                Monitor.Enter(this);
                // Call the original native function
                List = Module1.GetMatchingResult(tm, QueryString, false);
            }
            catch (Exception e)
            {
                // Any native failure is replaced by an exception with a fixed message, so callers
                // never see the original exception or its details.
                throw new Exception("Matching Error");

            }
            finally { Monitor.Exit(this); }
           
            return List;
        }

        //***************************************************************
        //* Method:      GetConcordanceResult
        //* FullName:    TMIndexWrapper.GetConcordanceResult()
        //* Description: Returns the Index Result for a given text to be matched
        //* Parameter:   QueryString: The source text
        //* Returns:     List of FileID+SegmentNo of the matching Segments
        //***************************************************************          

        public unsafe List<int> GetConcordanceResult(System.String QueryString)
        {
            List<int> List = null;

            try
            {
                Monitor.Enter(this);
                // Call the original native function
                List = Module1.GetConcordanceResult(tm, QueryString);
            }
            catch (Exception e)
            {
                // Same as matching: the original exception is dropped and only this message
                // reaches the caller.
                throw new Exception("Concordance Error");
            }
            finally { Monitor.Exit(this); }

            return List;
        }

        //***************************************************************
        //* Method:      GetTerminologyResult
        //* FullName:    TMIndexWrapper.GetTerminologyResult()
        //* Description: Returns the Index Result for a given text to be matched
        //* Parameter:   QueryString: The source text
        //* Returns:     List of FileID+SegmentNo of the matching Segments
        //***************************************************************  

        public unsafe List<int> GetTerminologyResult(System.String QueryString)
        {
            List<int> List = null;
            try
            {
                Monitor.Enter(this);
                // Call the original native function
                List = Module1.GetTerminologyResult(tm, QueryString);
            }
            catch (Exception e)
            {
                // Same as matching: the original exception is dropped and only this message
                // reaches the caller.
                throw new Exception("Terminology Error");
            }
            finally { Monitor.Exit(this); }

            return List;            
        }

        //***************************************************************
        //* Method: Dispose (Dispose For Disposing Object)
        //* FullName: (TMIndexWrapper)TMIndexWrapper.Dispose
        //* Description: Dispose all resources
        //* Parameter: bool disposing
        //* Returns: none
        //***************************************************************
        protected virtual void Dispose(bool disposing )
        {
            // Native memory is freed only on this path. The class declares no finalizer, so an
            // instance that is never disposed keeps its memory.
            if( disposing )
            {
                ReleaseResources();
            }
        }

        //***************************************************************
        //* Method: Dispose  
        //* FullName: (TMIndexWrapper)TMIndexWrapper.Dispose
        //* Description: Dispose all resources
        //* Parameter: None
        //* Returns: none
        //***************************************************************
        public void Dispose()
        {
            // Call Dispose method by Dispose forcefully - Execute Dispose(Boolean)
            Dispose(true);
            // Notify GC to remove this object from finalizer and let garbage collection it
            GC.SuppressFinalize( this );
        }
    
    }
}
