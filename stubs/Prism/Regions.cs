// Stand-in for Prism's regions (Prism.Regions), written from the calls this code makes.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Prism.Regions
{
    public interface IRegion
    {
        void Add(object view);
        void Activate(object view);
        void RemoveAll();
    }

    public interface IRegionManager
    {
        IReadOnlyDictionary<string, IRegion> Regions { get; }
    }

    /// <summary>
    /// A ContentControl with the attached RegionName becomes the region of that name; the active
    /// view is its content.
    /// </summary>
    public class RegionManager : IRegionManager
    {
        /// <summary>
        /// Static, so every RegionManager instance shares these regions; in Prism each region
        /// manager holds its own.
        /// </summary>
        private static readonly Dictionary<string, IRegion> regions = new Dictionary<string, IRegion>();

        public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
            "RegionName", typeof(string), typeof(RegionManager),
            new PropertyMetadata(null, (d, e) => regions[(string)e.NewValue] = new ContentControlRegion((ContentControl)d)));

        public static string GetRegionName(DependencyObject obj)
        {
            return (string)obj.GetValue(RegionNameProperty);
        }

        public static void SetRegionName(DependencyObject obj, string value)
        {
            obj.SetValue(RegionNameProperty, value);
        }

        public IReadOnlyDictionary<string, IRegion> Regions => regions;

        private sealed class ContentControlRegion : IRegion
        {
            private readonly ContentControl host;
            private readonly List<object> views = new List<object>();

            public ContentControlRegion(ContentControl host)
            {
                this.host = host;
            }

            public void Add(object view)
            {
                views.Add(view);
            }

            /// <summary>
            /// Sets the content even for a view that was never added, where Prism's Region.Activate
            /// throws ArgumentException.
            /// </summary>
            public void Activate(object view)
            {
                host.Content = view;
            }

            public void RemoveAll()
            {
                views.Clear();
                host.Content = null;
            }
        }
    }
}
