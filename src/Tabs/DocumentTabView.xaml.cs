/*
 * Shows one document tab and controls the width of its navigation column. The column is visible
 * only while the view model's InFolder is true. The navigation width is restored through the
 * settings serializer when the view loads, and saved when it unloads. The view follows the view
 * model's property changes and moves off-thread updates onto the UI dispatcher.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Welletec.Pilot.Common;
using Welletec.Pilot.VisualElements;
using Welletec.Pilot.VisualElements.Tools;


namespace Welletec.Pilot.PilotPDF.Tabs
{
    public partial class DocumentTabView : ISupportSettingsSerialization
    {
        /// <summary>
        /// Used both as the stored default and as a fallback whenever the saved width is not
        /// positive.
        /// </summary>
        private const double DEFAULT_NAVIGATION_WIDTH = 260;
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(DocumentTabViewModel), typeof(DocumentTabView),
                new PropertyMetadata(null, OnViewModelChanged));

        public DocumentTabView()
        {
            InitializeComponent();
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        public DocumentTabViewModel ViewModel
        {
            get { return (DocumentTabViewModel) GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        [SerializableSetting(StoreKind.None)]
        public double NavigationWidth { get; set; }

        public string UniqueName
        {
            get { return nameof(DocumentTabView); }
        }

        public void FillDefaultValues(Dictionary<string, object> defaultValuesByName)
        {
            // Supplies the default that the serializer uses when no saved NavigationWidth exists.
            defaultValuesByName.Add(nameof(NavigationWidth), DEFAULT_NAVIGATION_WIDTH);
        }

        public bool Convert(ref object value, int version)
        {
            // Leaves the value untouched for every version and reports false.
            return false;
        }

        private static void OnViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = (DocumentTabView) d;
            var oldViewModel = e.OldValue as INotifyPropertyChanged;
            // Unhooks the old view model, so a replaced view model no longer drives this view.
            if (oldViewModel != null)
                oldViewModel.PropertyChanged -= view.OnViewModelPropertyChanged;

            var newViewModel = e.NewValue as INotifyPropertyChanged;
            if (newViewModel != null)
                newViewModel.PropertyChanged += view.OnViewModelPropertyChanged;

            view.DataContext = e.NewValue;
            view.UpdateNavigation();
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only InFolder affects the layout; every other property change is ignored.
            if (e.PropertyName == nameof(DocumentTabViewModel.InFolder))
                UpdateNavigation();
        }

        private void UpdateNavigation()
        {
            // Property changes may arrive on another thread, so the call is re-queued on the
            // view's dispatcher.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.RunAsync(UpdateNavigation);
                return;
            }

            // Example: with InFolder true and NavigationWidth 0, the column gets 260. With
            // InFolder false or no view model, it gets 0.
            navigationColumn.Width = ViewModel?.InFolder == true
                ? new GridLength(NavigationWidth > 0 ? NavigationWidth : DEFAULT_NAVIGATION_WIDTH)
                : new GridLength(0);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            SettingsSerializer.Current.Restore(this);
            UpdateNavigation();
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // A hidden column has width 0, so the last visible width is kept instead of being
            // overwritten; for instance, 300 stays stored.
            if (navigationColumn.Width.Value > 0)
            {
                NavigationWidth = navigationColumn.Width.Value;
            }

            SettingsSerializer.Current.Save(this);
        }
    }
}
