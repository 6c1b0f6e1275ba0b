/*
 * Serves the view models' dialog interface with Win32 file dialogs, a WinForms folder browser, a
 * modal layer picker, a modeless processing window and message boxes.
 */
using System;
using System.IO;
using System.Windows;
using CALDAREN.KML.Application.ViewModel;
using CALDAREN.KML.Library;
using Microsoft.Win32;

namespace CALDAREN.KML.Application.View
{
    // WPF's own dialogs; a cancelled one answers null.
    public class DialogService : IDialogService
    {
        private Window _processingWindow;

        public string ShowKmzDialog(string defaultFileName = "") => Answer(new SaveFileDialog { FileName = defaultFileName, Filter = "KMZ|*.kmz" });
        public string ShowShapefileDialog() => Answer(new OpenFileDialog { Filter = "Shapefile|*.shp" });
        /// <summary>
        /// ShowDialog returns bool?, so only an explicit true yields the file name.
        /// </summary>
        private static string Answer(FileDialog dialog) => dialog.ShowDialog() == true ? dialog.FileName : null;

        // A .gdb folder, then one of its layers: that layer's path.
        public string ShowGdbDialog()
        {
            var folderDialog = new System.Windows.Forms.FolderBrowserDialog();
            if (folderDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK) return null;
            string layer = null;
            // Handlers are attached before the blocking ShowDialog. The selection event records
            // the layer name, and Close shuts the window.
            var viewModel = new GdbLayerSelectionViewModel(GisData.GatherLayerNames(folderDialog.SelectedPath));
            var window = new GdbLayerSelectionWindow { DataContext = viewModel };
            viewModel.OnLayerSelected += name => layer = name;
            viewModel.Close += window.Close;
            window.ShowDialog();
            // Closing the picker without a selection gives null, as a cancel does.
            return layer == null ? null : Path.Combine(folderDialog.SelectedPath, layer);
        }

        public void ShowProcessingDialog()
        {
            // The window is modeless, so the caller carries on. CloseProcessingDialog closes the
            // window stored here.
            _processingWindow = new Window { Content = "Processing...", SizeToContent = SizeToContent.WidthAndHeight };
            _processingWindow.Show();
        }

        public void CloseProcessingDialog() => _processingWindow.Close();
        public void ShowDoneDialog() => MessageBox.Show("Done");
        public void ShowErrorDialog(string message) => MessageBox.Show(message, "Error");
        public void ShowExceptionDialog(Exception e) => MessageBox.Show(e.ToString(), "Error");
    }
}
