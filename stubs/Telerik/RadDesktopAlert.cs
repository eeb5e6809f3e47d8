// Stand-in for Telerik's desktop alerts (RadDesktopAlert, RadDesktopAlertManager): each alert
// shows in a small topmost window, stacked from a corner of the screen.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Telerik.Windows
{
    public class RadRoutedEventArgs : RoutedEventArgs
    {
    }
}

namespace Telerik.Windows.Controls
{
    public enum AlertScreenPosition
    {
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }

    /// <summary>
    /// An alert with a header and content. A click on it runs Command with CommandParameter.
    /// </summary>
    public class RadDesktopAlert : ContentControl
    {
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(nameof(Header), typeof(object), typeof(RadDesktopAlert));
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(RadDesktopAlert));
        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register(nameof(CommandParameter), typeof(object), typeof(RadDesktopAlert));

        public object Header { get => GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }

        /// <summary>
        /// ShowCloseButton, ShowMenuButton and CanAutoClose are stored but never read here. The
        /// stub draws no buttons, and an alert stays until CloseAlert. Telerik's alert closes
        /// itself after its ShowDuration when CanAutoClose is true.
        /// </summary>
        public bool ShowCloseButton { get; set; }
        public bool ShowMenuButton { get; set; }
        public bool CanAutoClose { get; set; }
        public bool CanMove { get; set; }

        public event EventHandler<Telerik.Windows.RadRoutedEventArgs> Closed;

        internal void Click()
        {
            if (Command != null && Command.CanExecute(CommandParameter))
            {
                Command.Execute(CommandParameter);
            }
        }

        internal void RaiseClosed()
        {
            Closed?.Invoke(this, new Telerik.Windows.RadRoutedEventArgs());
        }
    }

    /// <summary>
    /// Shows alerts from one corner, offset by a point and apart by a spacing.
    /// </summary>
    public class RadDesktopAlertManager
    {
        private readonly AlertScreenPosition position;
        private readonly Point offset;
        private readonly double spacing;
        private readonly List<(RadDesktopAlert Alert, Window Host)> shown = new List<(RadDesktopAlert, Window)>();

        public RadDesktopAlertManager(AlertScreenPosition screenPosition, Point offset, double alertsDistance)
        {
            position = screenPosition;
            this.offset = offset;
            spacing = alertsDistance;
        }

        /// <summary>
        /// useAnimation is ignored here and in CloseAlert: windows appear and close at once, where
        /// Telerik animates them.
        /// </summary>
        public void ShowAlert(RadDesktopAlert alert, bool useAnimation)
        {
            var header = new TextBlock { FontWeight = FontWeights.Bold, Margin = new Thickness(0, 0, 0, 4) };
            header.SetBinding(TextBlock.TextProperty, new Binding(nameof(RadDesktopAlert.Header)) { Source = alert });
            var host = new Window
            {
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                Topmost = true,
                ShowInTaskbar = false,
                Width = 320,
                SizeToContent = SizeToContent.Height,
                Content = new StackPanel { Margin = new Thickness(8), Children = { header, alert } },
            };
            header.MouseLeftButtonDown += (s, e) =>
            {
                if (alert.CanMove)
                {
                    host.DragMove();
                }
            };
            alert.MouseLeftButtonUp += (s, e) => alert.Click();
            shown.Add((alert, host));
            host.Show();
            Arrange();
        }

        public void CloseAlert(RadDesktopAlert alert, bool useAnimation)
        {
            var entry = shown.Find(a => a.Alert == alert);
            if (entry.Host == null)
            {
                return;
            }
            shown.Remove(entry);
            entry.Host.Close();
            Arrange();
            alert.RaiseClosed();
        }

        public void CloseAllAlerts(bool useAnimation)
        {
            foreach (var entry in shown.ToArray())
            {
                CloseAlert(entry.Alert, useAnimation);
            }
        }

        private void Arrange()
        {
            var area = SystemParameters.WorkArea;
            bool left = position == AlertScreenPosition.TopLeft || position == AlertScreenPosition.BottomLeft;
            bool top = position == AlertScreenPosition.TopLeft || position == AlertScreenPosition.TopRight;
            double distance = 0;
            foreach (var (_, host) in shown)
            {
                host.Left = left ? area.Left + offset.X : area.Right - host.ActualWidth - offset.X;
                host.Top = top ? area.Top + offset.Y + distance : area.Bottom - host.ActualHeight - offset.Y - distance;
                distance += host.ActualHeight + spacing;
            }
        }
    }
}
