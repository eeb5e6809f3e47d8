/*
 * Picks one of four images for a status value in a WPF binding: the error, warning and ready keys
 * each return their own image, and every other key, StatusDisconnect included, returns
 * DisconnectImage. The image properties must be set before conversion, because an unset one yields
 * null, and converting back throws.
 */
using PACU2.Plugin.Localization;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace PACU2.Plugin.Converters
{
    public class StatusIndicatorConvert : IValueConverter
    {
        public ImageSource ErrorImage { set; get; }
        public ImageSource WarningImage { set; get; }
        public ImageSource ReadyImage { set; get; }
        public ImageSource DisconnectImage { set; get; }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing throws when value is null or is not a PluginLocalizationKey.
            var status = (PluginLocalizationKey)value;
            if (status == PluginLocalizationKey.StatusError)
            {
                return ErrorImage;
            }
            else if (status == PluginLocalizationKey.StatusWarning)
            {
                return WarningImage;
            }
            else if (status == PluginLocalizationKey.StatusReady)
            {
                return ReadyImage;
            }
            else
            {
                return DisconnectImage;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
