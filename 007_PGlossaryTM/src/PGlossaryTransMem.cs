/*
 * Owns a native GlossaryFuzzyTrans pointer and passes it to Module1.eb when the object is
 * disposed.
 */
using System;
using System.Runtime.InteropServices;

namespace PGlossaryTM
{
	public class PGlossaryTransMem: IDisposable
	{
		unsafe GlossaryFuzzyTrans* m_Impl;

		unsafe public void Dispose()
		{
			Dispose(true);
			// The pointer is already released here, so the runtime can skip finalizing this
			// object.
			GC.SuppressFinalize(this);
		}

        unsafe private void DestroyImpl()
        {
            GlossaryFuzzyTrans* impl = m_Impl;
            if (impl != null)
            {
                // Cleared before release so that a repeated Dispose sees null and never passes the
                // same pointer twice.
                m_Impl = null;
                Module1.eb(impl, 1u);
            }
        }

        unsafe private void FinalizeImpl()
        {
            GlossaryFuzzyTrans* impl = m_Impl;
            if (impl != null)
                Module1.eb(impl, 1u);
        }

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
				DestroyImpl();
			else
				FinalizeImpl();
		}
	}

}
