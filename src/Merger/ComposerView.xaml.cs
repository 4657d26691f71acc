/*
 * Code-behind for the composer dialog window; its constructor only loads the XAML-defined content.
 */
using System.Windows;
using Welletec.Pilot.Theme.Controls;
using Welletec.Pilot.XpsMerger.ViewModels;

namespace Welletec.Pilot.PilotPDF.Merger
{
    /// <summary>
    /// Логика взаимодействия для ComposerView.xaml
    /// </summary>
    public partial class ComposerView : DialogWindow
    {
        public ComposerView()
        {
            InitializeComponent();
        }
    }
}
