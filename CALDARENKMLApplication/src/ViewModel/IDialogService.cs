/*
 * Abstracts the user dialogs: file pickers that return strings, a processing indicator that is
 * opened and closed by separate calls, and done, error and exception notices.
 */
using System;

namespace CALDAREN.KML.Application.ViewModel
{
    public interface IDialogService
    {
        string ShowKmzDialog(string defaultFileName = "");
        void ShowDoneDialog();
        string ShowShapefileDialog();
        string ShowGdbDialog();
        void ShowProcessingDialog();
        void CloseProcessingDialog();
        void ShowErrorDialog(string message);
        void ShowExceptionDialog(Exception e);
    }
}
