/*
 * Exposes the start page view model and passes it to the layout grid's DataContext whenever it
 * changes, including when it becomes null.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Welletec.Pilot.PilotPDF.Tabs.StartPage
{
    public partial class StartPageView
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(StartPageViewModel), typeof(StartPageView),
                new PropertyMetadata(null, OnViewModelChanged));

        public StartPageView()
        {
            InitializeComponent();
        }

        public StartPageViewModel ViewModel
        {
            get { return (StartPageViewModel) GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        private static void OnViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((StartPageView) d).startPageLayoutGrid.DataContext = e.NewValue;
        }

    }
}
