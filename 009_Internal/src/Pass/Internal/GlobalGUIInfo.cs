/*
 * Holds static GUI state shared across the process: one form reference, two points starting at the
 * origin, and one native pointer.
 */
using System.Windows;
using System.Windows.Forms;
using Pass.AddIn;
using Pass.AddIn.Framework;
using System.Drawing;

namespace Pass.Internal {
    class GlobalGUIInfo {
        public static System.Windows.Forms.Form customEditor_Form;
        public static System.Drawing.Point pt_resedit_offset = new System.Drawing.Point(0, 0);
        public static System.Drawing.Point pt_client_pos = new System.Drawing.Point(0, 0);
        /// <summary>
        /// Being a raw pointer, this field can only be read or assigned from code compiled in an
        /// unsafe context.
        /// </summary>
        public static unsafe HWND__* hParentEditor;
    }
}
