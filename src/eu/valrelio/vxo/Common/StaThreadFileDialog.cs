using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace eu.valrelio.vxo.Common
{
    /// <summary>
    /// The picker's inputs and result pass between the caller and the worker thread through
    /// instance properties. Each call overwrites them, so one instance serves one call at a time.
    /// </summary>
    public class StaThreadFileDialog
    {
        /// <summary>
        /// Get selected file path
        /// </summary>
        private string FileName { get; set; }

        /// <summary>
        /// Title of file dialog window
        /// </summary>
        private string FilePickerDialogTitle { get; set; }

        /// <summary>
        /// Exntionsion of file to be filtered in dialog
        /// </summary>
        private string FilePickerFilterExtensions { get; set; }

        /// <summary>
        /// Wraps a window handle as a dialog owner
        /// </summary>
        private class WindowWrapper : IWin32Window
        {
            private IntPtr _hwnd;

            public virtual IntPtr Handle
            {
                get { return _hwnd; }
            }

            public WindowWrapper(IntPtr handle)
            {
                _hwnd = handle;
            }
        }

        /// <summary>
        /// Retrive handle of current openned window
        /// </summary>
        /// <returns></returns>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr GetForegroundWindow();

        /// <summary>
        /// Public method to open file browse dialog
        /// </summary>
        /// <param name="FilePickerDialogTitle"></param>
        /// <param name="FilePickerFilterExtensions"></param>
        /// <returns></returns>
        public string OpenFileDialog(string FilePickerDialogTitle,string FilePickerFilterExtensions)
        {
            this.FilePickerDialogTitle = FilePickerDialogTitle;
            this.FilePickerFilterExtensions = FilePickerFilterExtensions;
            // OpenFileDialog needs an STA thread, so the dialog runs on its own thread. Join
            // blocks the caller until the dialog closes; FileName is read only after that.
            var t = new Thread(OpenDialog);
            t.SetApartmentState(ApartmentState.STA); //Set the thread to STA
            t.Start();
            t.Join();
            return FileName;
        }

        /// <summary>
        /// Openfile dialog
        /// </summary>
        private void OpenDialog()
        {
            //Set the parent parameter as the current foreground window. As the Thread runs a Thread.Join and blocks the current window.
            //https://stackoverflow.com/questions/38900257/visual-studio-fileupload-openfiledialog-blank-component-appears
            var foregroundWindow = GetForegroundWindow();
            var owner = new WindowWrapper(foregroundWindow); // No need to dispose it
            var opnDlg = new OpenFileDialog();
            opnDlg.Title = FilePickerDialogTitle;
            // Single selection, so at most one path is ever returned.
            opnDlg.Multiselect = false;
            opnDlg.RestoreDirectory = true;
            opnDlg.Filter = FilePickerFilterExtensions;
            // Cancel, or OK with no file chosen, yields null.
            if (opnDlg.ShowDialog(owner) == DialogResult.OK && opnDlg.FileNames.Length > 0)
                FileName = opnDlg.FileNames[0];
            else
                FileName = null;
        }
    }
}
