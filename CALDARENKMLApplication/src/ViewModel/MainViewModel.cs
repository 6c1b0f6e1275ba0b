/*
 * Backs the main window with free-text fire name, date and time, and the system time zones with
 * the local one preselected. It also builds one LayerViewModel per LayerType value. Creating a KMZ
 * checks only the name, asks for a target path, pushes every field into the shared factory and
 * builds. A processing window brackets the work and is closed on success and on failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using CALDAREN.KML.Application.KML;

namespace CALDAREN.KML.Application.ViewModel
{
    // The main window; CreateKmzCommand hands its fields to the KMZ factory.
    public class MainViewModel : ViewModelBase
    {
        private readonly IDialogService _dialogService;
        private readonly IKmzFactory _kmzFactory;
        private readonly IKmlTransformer _kmlTransformer;

        public MainViewModel(IDialogService dialogService, IKmzFactory kmzFactory, IKmlTransformer kmlTransformer)
        {
            _dialogService = dialogService;
            _kmzFactory = kmzFactory;
            _kmlTransformer = kmlTransformer;
            TimeZones = TimeZoneInfo.GetSystemTimeZones().Select(zone => new CaldarenTimeZone { Name = zone.DisplayName, Identifier = zone.Id }).ToList();
            // This is null when the local zone id is missing from the list, and Build then fails
            // on the null id.
            SelectedTimeZone = TimeZones.FirstOrDefault(zone => zone.Identifier == TimeZoneInfo.Local.Id);
            Layers = Enum.GetValues(typeof(LayerType)).Cast<LayerType>().Select(layerType => new LayerViewModel(layerType, dialogService)).ToList();
            CreateKmzCommand = new ActionCommand(CreateKmz);
        }

        public string FireName { get; set; }
        public string FireDate { get; set; }
        public string FireTime { get; set; }
        public List<CaldarenTimeZone> TimeZones { get; }
        public CaldarenTimeZone SelectedTimeZone { get; set; }
        public List<LayerViewModel> Layers { get; }
        public ICommand CreateKmzCommand { get; }

        private void CreateKmz()
        {
            if (string.IsNullOrEmpty(FireName))
            {
                _dialogService.ShowErrorDialog("Enter the fire's name.");
                return;
            }
            var path = _dialogService.ShowKmzDialog(FireName);
            // A cancelled save dialog ends the command before any processing window opens.
            if (path == null) return;
            _dialogService.ShowProcessingDialog();
            try
            {
                _kmzFactory.SetPath(path);
                _kmzFactory.SetFireName(FireName);
                _kmzFactory.SetFireDate(FireDate);
                _kmzFactory.SetFireTime(FireTime);
                _kmzFactory.SetTimezoneIdentifier(SelectedTimeZone?.Identifier);
                // In LayerType order.
                var setters = new Action<string>[] { _kmzFactory.SetHeatPerimeterPath, _kmzFactory.SetIntenseHeatPath, _kmzFactory.SetIsolatedHeatPath,
                    _kmzFactory.SetScatteredHeatPath, _kmzFactory.SetCloudAoiPath, _kmzFactory.SetNoDataAoiPath, _kmzFactory.SetPossibleHeatPath };
                foreach (var layer in Layers)
                {
                    // Every layer is set, empty ones too, so a path from an earlier run is
                    // overwritten with "", which Build skips. The index assumes LayerType values 0
                    // to 6 in the table's order.
                    setters[(int)layer.LayerType](layer.Path ?? "");
                }
                _kmzFactory.Build(_kmlTransformer);
                _dialogService.CloseProcessingDialog();
                _dialogService.ShowDoneDialog();
            }
            catch (Exception e)
            {
                // The processing window is closed first so it does not stay open behind the error
                // dialog.
                _dialogService.CloseProcessingDialog();
                _dialogService.ShowExceptionDialog(e);
            }
        }
    }
}
