/*
 * Gives XAML a one-way binding to the service's indexer, keyed by Kind, so the text is looked up
 * there and refreshed whenever the service signals that its indexer changed.
 */
using System;
using System.Windows.Data;
using System.Windows.Markup;

namespace PACU2.Shared.Localization
{
    /// <summary>
    /// XAML markup extension giving the text of Kind, which follows the current language.
    /// </summary>
    public abstract class LocalizationExtensionTemplate<TKey> : MarkupExtension where TKey : struct, Enum
    {
        private readonly LocalizationServiceTemplate<TKey> service;

        protected LocalizationExtensionTemplate(LocalizationServiceTemplate<TKey> service)
        {
            this.service = service;
        }

        public TKey Kind { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Kind Title gives the path "[Title]", and the indexer parses that name back into
            // TKey.
            var binding = new Binding($"[{Kind}]") { Source = service, Mode = BindingMode.OneWay };
            return binding.ProvideValue(serviceProvider);
        }
    }
}
