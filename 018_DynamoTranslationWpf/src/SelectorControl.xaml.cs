/*
 * Hosts the selector tree and, while loaded, listens to the Dynamo model's
 * WorkspaceClearingStarted event so IsTopNodeToVisibilityConverter's cache is cleared whenever a
 * workspace is cleared. Also defines a converter that shows an element only when a DependencyType
 * value's name equals the converter parameter.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Dynamo.Graph.Workspaces;
using Dynamo.ViewModels;

namespace Dynamo.Translation.Wpf
{
    public partial class SelectorControl : UserControl
    {
        private DynamoViewModel dynamoViewModel;

        public SelectorControl()
        {
            InitializeComponent();

            this.Loaded += OnLoaded;
            this.Unloaded += OnUnloaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The view model comes from the main window's DataContext; with no application, no
            // window or another DataContext type it is null and no subscription is made.
            dynamoViewModel = (Application.Current?.MainWindow as Window)?.DataContext as DynamoViewModel;

            if (dynamoViewModel is not null)
            {
                ToggleWorkspaceEvents(true);
            }
        }

        /// <summary>
        /// Each unload removes the handler the matching load added, so repeated load and unload
        /// pairs keep at most one subscription.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (dynamoViewModel is not null)
            {
                ToggleWorkspaceEvents(false);
            }
        }

        private void ToggleWorkspaceEvents(bool subscribe)
        {
            if (subscribe)
            {
                dynamoViewModel.Model.WorkspaceClearingStarted += OnWorkspaceClearingStarted;
            } 
            else
            { 
                dynamoViewModel.Model.WorkspaceClearingStarted -= OnWorkspaceClearingStarted; 
            }
        }

        private void OnWorkspaceClearingStarted(WorkspaceModel workspace)
        {
            IsTopNodeToVisibilityConverter.ClearCache();
        }

        internal void SetRootNode(ObservableCollection<SelectorNode> rootNodes)
        {
            // The tree shows the caller's collection directly, so items the caller adds or removes
            // appear without another call.
            selectorTree.ItemsSource = rootNodes;
        }
    }

    public class DependencyTypeToVisibilityConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// A DependencyType value whose name equals the parameter, e.g. parameter "X" with value X,
        /// gives Visible; any other value, a non-matching name or a null parameter gives Collapsed.
        /// </summary>
        public object Convert(object value, Type targetType, object? parameter, System.Globalization.CultureInfo? culture)
        {
            if (value is not null && value is PackageManager.UI.DependencyType)
            {
                if (((PackageManager.UI.DependencyType)value).ToString() == parameter?.ToString())
                    return Visibility.Visible;
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object? parameter, System.Globalization.CultureInfo? culture)
        {
            // One-way only: converting back always throws.
            throw new NotSupportedException();
        }
    }
}
