/*
 * Code-behind for the main window; it only loads its XAML.
 */
namespace CALDAREN.KML.Application.View
{
    public partial class MainWindow
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
