/*
 * Hosts the update panel and routes its view model into the inner layout. Setting ViewModel, in
 * code or through a binding, puts the new value into layoutRoot's DataContext. The panel's inner
 * bindings then follow the view model instead of the control's inherited DataContext, and setting
 * null clears it.
 */
namespace Welletec.Pilot.PilotPDF
{
    using System.Windows;
    using System.Windows.Controls;

    public partial class PilotPdfUpdatePanelView : UserControl
    {
        public PilotPdfUpdatePanelView()
        {
            this.InitializeComponent();
        }

        public PilotPdfUpdatePanelViewModel ViewModel
        {
            get => (PilotPdfUpdatePanelViewModel)this.GetValue(ViewModelProperty);
            set => this.SetValue(ViewModelProperty, value);
        }

        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel", typeof(PilotPdfUpdatePanelViewModel), typeof(PilotPdfUpdatePanelView), new PropertyMetadata(null, OnViewModelChanged));

        private static void OnViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((PilotPdfUpdatePanelView)d).layoutRoot.DataContext = e.NewValue;
        }
    }
}
