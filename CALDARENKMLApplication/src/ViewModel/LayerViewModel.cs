/*
 * Holds one layer's source path for the main window. Its two commands ask the dialog service for a
 * shapefile or a geodatabase layer, and a cancelled dialog's null keeps the previous path.
 */
using System.Windows.Input;

namespace CALDAREN.KML.Application.ViewModel
{
    public class LayerViewModel : ViewModelBase
    {
        public LayerViewModel(LayerType layerType, IDialogService dialogService)
        {
            LayerType = layerType;
            ShapefileCommand = new ActionCommand(() => Path = dialogService.ShowShapefileDialog() ?? Path);
            GdbCommand = new ActionCommand(() => Path = dialogService.ShowGdbDialog() ?? Path);
        }

        public LayerType LayerType { get; }
        public ICommand ShapefileCommand { get; }
        public ICommand GdbCommand { get; }

        private string _path;
        public string Path
        {
            get { return _path; }
            // Raising "Path" here lets bound views refresh.
            set { _path = value; OnPropertyChanged(() => Path); }
        }
    }
}
