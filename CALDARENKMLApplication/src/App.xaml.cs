/*
 * Startup handler. A successful licence checkout opens the main window, wired to a dialog service,
 * a KMZ factory over GisData and a KML transformer. Otherwise it shows the checkout message or the
 * thrown exception, then shuts the application down.
 */
using System;
using System.Windows;
using CALDAREN.KML.Application.KML;
using CALDAREN.KML.Application.View;
using CALDAREN.KML.Application.ViewModel;
using CALDAREN.KML.Library;
using CALDAREN.KML.Library.Arc101;

namespace CALDAREN.KML.Application
{
    // A licence is checked out before anything else.
    public partial class App
    {
        private void OnStartup(object sender, StartupEventArgs e)
        {
            var dialogService = new DialogService();
            try
            {
                var licence = new Esri101LicenceManager().Checkout();
                if (licence.IsCheckedOut)
                {
                    new MainWindow { DataContext = new MainViewModel(dialogService, new KmzFactory(new GisData()), new KmlTransformer()) }.Show();
                    // Returning here means the Shutdown below runs only on a refused checkout or
                    // an exception.
                    return;
                }
                dialogService.ShowErrorDialog(licence.Message);
            }
            catch (Exception exception)
            {
                dialogService.ShowExceptionDialog(exception);
            }
            Shutdown();
        }
    }
}
