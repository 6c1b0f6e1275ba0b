/*
 * View model for picking one layer from a supplied list of names. Setting SelectedLayer raises
 * change notifications for itself and for LayerSelected, then passes the name to OnLayerSelected
 * subscribers. CloseCommand raises the Close event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;

namespace CALDAREN.KML.Application.ViewModel
{
    class GdbLayerSelectionViewModel : ViewModelBase, INotifyPropertyChanged
    {
        private readonly ActionCommand _closeCommand;
        public event CloseHandler Close;

        public GdbLayerSelectionViewModel(List<string> layerList)
        {
            Layers = layerList;
            _closeCommand = new ActionCommand(() => { Close(); });
        }

        private List<string> _layers;
        public List<string> Layers
        {
            get { return _layers; }
            set { _layers = value; OnPropertyChanged(() => Layers); }
        }

        private string _selectedLayer;
        public string SelectedLayer
        {
            get { return _selectedLayer; }
            // Notifications fire before the callback, so bound state is refreshed before
            // subscribers react. Null or empty values are forwarded too.
            set { _selectedLayer = value; OnPropertyChanged(() => SelectedLayer); OnPropertyChanged(() => LayerSelected); SelectLayer(_selectedLayer); }
        }

        /// <summary>
        /// Computed on each read, which is why the SelectedLayer setter notifies for it explicitly.
        /// </summary>
        public bool LayerSelected { get { return !string.IsNullOrEmpty(SelectedLayer); } }

        public ICommand CloseCommand { get { return _closeCommand; } }

        public event Action<string> OnLayerSelected;
        public void SelectLayer(string layername)
        {
            OnLayerSelected?.Invoke(layername);
        }

        public delegate void CloseHandler();
    }
}
