/*
 * Backs the device picker: it fills DeviceDetailList from the refreshed device list of the common
 * services, preselects the first entry and exposes its serial number. Refresh runs once on
 * construction and again through RefreshCommand, and ButtonEnable follows whether any device is
 * listed.
 */
using PACU2.Shared.Common;
using PACU2.Shared.Interfaces;
using Prism.Commands;
using Prism.Mvvm;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace PACU2.Shell.ViewModel
{
    public class SelectSingleDeviceWindowViewModel : BindableBase
    {
        private ICommonServices commonServices;

        public ICommand RefreshCommand { get; private set; }

        private DeviceDetail selectItem;
        public DeviceDetail SelectItem
        {
            get { return this.selectItem; }
            set 
            {
                // SerialNumber is derived from the selection, so it is raised on each set.
                this.SetProperty(ref this.selectItem, value);
                RaisePropertyChanged(nameof(this.SerialNumber));
            }
        }

        /// <summary>
        /// 判断确定按钮是否有效
        /// </summary>
        public bool ButtonEnable
        {
            // True for one or more listed devices.
            get { return this.deviceDetailList.Count > 0; }
        }

        /// <summary>
        /// 返回序列号,如果选择不为空
        /// </summary>
        public string SerialNumber
        {
            get
            {
                // An empty string stands for no selection.
                if (this.SelectItem != null)
                    return SelectItem.SerialNumber;
                else
                    return string.Empty;
            }
        }

        private ObservableCollection<DeviceDetail> deviceDetailList;
        public ObservableCollection<DeviceDetail> DeviceDetailList
        {
            get { return this.deviceDetailList; }
            set { this.SetProperty(ref deviceDetailList, value); }
        }

        public SelectSingleDeviceWindowViewModel(ICommonServices common)
        {
            commonServices = common;
            this.deviceDetailList = new ObservableCollection<DeviceDetail>();
            RefreshCommand = new DelegateCommand(this.Refresh);
            Refresh();
        }

        public void Refresh()
        {
            // The list is cleared and refilled in place, so bindings keep the same collection
            // instance.
            DeviceDetailList.Clear();
            commonServices.RefreshDevicesDetailList();
            DeviceDetailList.AddRange(commonServices.DevicesDetails);
            // ButtonEnable has no setter and depends on the count, so its change is raised by
            // hand.
            RaisePropertyChanged(nameof(ButtonEnable));
            // With no devices, the selection is cleared, so no unplugged serial stays selected.
            if (this.deviceDetailList.Count != 0)
                this.SelectItem = this.DeviceDetailList.First();
            else
                this.SelectItem = null;
        }
    }
}
