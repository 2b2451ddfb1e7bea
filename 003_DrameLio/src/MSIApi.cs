/*
 * Declares two Windows Installer functions from msi.dll with Unicode marshalling, so strings go in
 * as UTF-16 and text comes back through caller-sized StringBuilder buffers.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace DrameLio
{
    /// <summary>
    /// The Windows Installer functions TSInstallInfo asks for installed products.
    /// </summary>
    internal static class MSIApi
    {
        /// <summary>
        /// lpProductBuf receives one related product code for the given index; the int result is
        /// the Windows status code.
        /// </summary>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        public static extern int MsiEnumRelatedProducts(string lpUpgradeCode, int dwReserved, int iProductIndex, StringBuilder lpProductBuf);

        /// <summary>
        /// pcchValueBuf carries the buffer's capacity in and the value's length back out.
        /// </summary>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        public static extern int MsiGetProductInfo(string szProduct, string szProperty, StringBuilder lpValueBuf, ref int pcchValueBuf);
    }
}
