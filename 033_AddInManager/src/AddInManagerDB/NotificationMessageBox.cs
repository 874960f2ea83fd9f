using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using AddInManagerDB.ViewModel;

namespace AddInManagerDB.UI
{
    /// <summary>
    /// A modal message box showing a notification's title and message, owned by the given window
    /// handle (none when it is zero).
    /// </summary>
    public class NotificationMessageBox : Window
    {
        public NotificationMessageBox(NotificationMessageViewModel viewModel, IntPtr owner, bool showInTaskbar)
        {
            DataContext = viewModel;
            Title = viewModel.Title;
            ShowInTaskbar = showInTaskbar;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = owner == IntPtr.Zero ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner;
            if (owner != IntPtr.Zero)
                new WindowInteropHelper(this).Owner = owner;

            var ok = new Button { Content = "OK", IsDefault = true, IsCancel = true, Width = 80, Margin = new Thickness(0, 12, 0, 0), HorizontalAlignment = HorizontalAlignment.Right };
            ok.Click += (s, e) => Close();
            var panel = new StackPanel { Margin = new Thickness(16) };
            panel.Children.Add(new TextBlock { Text = viewModel.Message, TextWrapping = TextWrapping.Wrap, MaxWidth = 480 });
            panel.Children.Add(ok);
            Content = panel;
        }
    }
}
