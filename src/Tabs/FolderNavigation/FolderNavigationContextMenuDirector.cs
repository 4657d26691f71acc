/*
 * Attaches a FolderNavigationViewModel to an element through the ViewModel attached property. When
 * the base class constructs a context menu for a target, the view model is read back and a single
 * item bound to OpenInNewTabCommand is added.
 */
using Welletec.Pilot.VisualElements.Tools;
using System.Windows;

namespace Welletec.Pilot.PilotPDF.Tabs.FolderNavigation
{
    public class FolderNavigationContextMenuDirector : ContextMenuDirectorBase
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.RegisterAttached("ViewModel", typeof(FolderNavigationViewModel),
                typeof(FolderNavigationContextMenuDirector), new PropertyMetadata(null));

        public static FolderNavigationViewModel GetViewModel(DependencyObject element)
        {
            return (FolderNavigationViewModel)element.GetValue(ViewModelProperty);
        }

        public static void SetViewModel(DependencyObject element, FolderNavigationViewModel value)
        {
            element.SetValue(ViewModelProperty, value);
        }

        protected override void Construct(IContextMenuBuilder contextMenu, FrameworkElement target)
        {
            var viewModel = GetViewModel(target);
            // Targets that have no attached view model get a context menu with no items.
            if (viewModel == null)
            {
                return;
            }

            // The same resource string serves as the caption and as the automation id.
            contextMenu.AddItem(Properties.Resources.FolderOpenNode).WithAutomationId(Properties.Resources.FolderOpenNode)
                .WithCommand(viewModel.OpenInNewTabCommand);
        }
    }
}
