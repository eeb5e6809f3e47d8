/*
 * Exposes the version, long display name and product info link from ThorlabsProduct as read-only
 * properties for binding in the help window.
 */
using System;

using Prism.Commands;
using Prism.Mvvm;

using PACU2.Shared;

namespace PACU2.Shell.ViewModel;

public class HelpWindowViewModel : BindableBase
{
    public string CurrentVersion
    {
        get
        {
            return ThorlabsProduct.Version;
        }
    }

    public string ProductLongDisplayName
    {
        get => ThorlabsProduct.ProductLongDisplayName;
    }

    public string ProductInfoUrl
    {
        get => ThorlabsProduct.ProductInfoUrl;
    }

    public HelpWindowViewModel()
    {
    }
}
