/*
 * Shows a modal OK message box captioned with the localized log level and with an icon chosen from
 * that level. If MainWindow is set, the box is owned by that window and shown on its dispatcher
 * thread; otherwise it has no owner and runs on the caller's thread.
 */
using System.Windows;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Log;

namespace VALLATIA.Windows
{
    public static class WPFLogging
    {
        public static Window MainWindow { private get; set; }

        public static void MessageBox(string message, LogLevel level)
        {
            if (MainWindow == null)
            {
                System.Windows.MessageBox.Show(message, level.ToLocalizedString(), MessageBoxButton.OK, GetImage(level));
                return;
            }

            // Invoke is synchronous, so a caller on any thread waits until the user dismisses the
            // box.
            MainWindow.Dispatcher.Invoke(() => System.Windows.MessageBox.Show(
                MainWindow,
                message,
                level.ToLocalizedString(),
                MessageBoxButton.OK,
                GetImage(level)
            ));
        }

        private static MessageBoxImage GetImage(LogLevel level)
        {
            switch (level)
            {
                case LogLevel.Warning:
                    return MessageBoxImage.Exclamation;
                case LogLevel.Error:
                    return MessageBoxImage.Hand;
                // Every level other than Warning and Error gets the information icon.
                default:
                    return MessageBoxImage.Asterisk;
            }
        }
    }
}
