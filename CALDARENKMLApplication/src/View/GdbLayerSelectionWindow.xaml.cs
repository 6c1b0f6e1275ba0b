/*
 * Code-behind for the layer picker; it only loads its XAML.
 */
namespace CALDAREN.KML.Application.View
{
    public partial class GdbLayerSelectionWindow
    {
        public GdbLayerSelectionWindow()
        {
            InitializeComponent();
        }
    }
}
