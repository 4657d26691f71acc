/*
 * Code-behind for the fullscreen view; the constructor only loads its XAML-defined content.
 */
using System.Windows;
using Welletec.Pilot.XpsRender.Viewer;

namespace Welletec.Pilot.PilotPDF
{
    public partial class FullscreenMainView
    {
        public FullscreenMainView()
        {
            InitializeComponent();
        }
    }
}
