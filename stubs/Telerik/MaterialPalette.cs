// Stand-in for Telerik's Material theme palette: the values ApplicationTheme sets, with change
// notification so that resources bound to them follow.
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace Telerik.Windows.Controls
{
    public class MaterialPalette : INotifyPropertyChanged
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static MaterialPalette Palette { get; } = new MaterialPalette();

        public event PropertyChangedEventHandler PropertyChanged;

        public double FontSizeS { get => Get<double>(); set => Set(value); }
        public double FontSize { get => Get<double>(); set => Set(value); }
        public double FontSizeL { get => Get<double>(); set => Set(value); }
        public FontFamily FontFamily { get => Get<FontFamily>(); set => Set(value); }
        public Color AccentNormalColor { get => Get<Color>(); set => Set(value); }
        public Color AccentHoverColor { get => Get<Color>(); set => Set(value); }
        public Color AccentPressedColor { get => Get<Color>(); set => Set(value); }
        public Color DividerColor { get => Get<Color>(); set => Set(value); }
        public Color IconColor { get => Get<Color>(); set => Set(value); }
        public Color MainColor { get => Get<Color>(); set => Set(value); }
        public Color MarkerColor { get => Get<Color>(); set => Set(value); }
        public Color ValidationColor { get => Get<Color>(); set => Set(value); }
        public Color ComplementaryColor { get => Get<Color>(); set => Set(value); }
        public Color AlternativeColor { get => Get<Color>(); set => Set(value); }
        public Color MarkerInvertedColor { get => Get<Color>(); set => Set(value); }
        public Color PrimaryColor { get => Get<Color>(); set => Set(value); }
        public Color PrimaryNormalColor { get => Get<Color>(); set => Set(value); }
        public Color PrimaryFocusColor { get => Get<Color>(); set => Set(value); }
        public Color PrimaryHoverColor { get => Get<Color>(); set => Set(value); }
        public Color PrimaryPressedColor { get => Get<Color>(); set => Set(value); }
        public Color RippleColor { get => Get<Color>(); set => Set(value); }
        public Color ReadOnlyBackgroundColor { get => Get<Color>(); set => Set(value); }
        public Color ReadOnlyBorderColor { get => Get<Color>(); set => Set(value); }
        public double PrimaryOpacity { get => Get<double>(); set => Set(value); }
        public double SecondaryOpacity { get => Get<double>(); set => Set(value); }
        public double DisabledOpacity { get => Get<double>(); set => Set(value); }
        public double DividerOpacity { get => Get<double>(); set => Set(value); }

        private T Get<T>([CallerMemberName] string name = null)
        {
            // An unset value reads as default: 0 for sizes and opacities, transparent black for
            // colors, null for FontFamily. Telerik's palette starts with the Material theme's own
            // values.
            return values.TryGetValue(name, out var value) ? (T)value : default;
        }

        private void Set(object value, [CallerMemberName] string name = null)
        {
            values[name] = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
