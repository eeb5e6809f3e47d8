/*
 * Builds the support window's text: a header with the product, serial, firmware, hardware and
 * software versions, followed by the local log file for the current serial when one exists. Copy
 * puts that text on the clipboard and Save writes it to a chosen file. Both commands are enabled
 * only while the text is not empty, and every change to LogMessage re-evaluates them.
 */
using Microsoft.Win32;
using PACU2.Shared;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.IO;
using System.Text;
using System.Windows;

namespace PACU2.Shell.ViewModel
{
    public class SupportWindowViewModel : BindableBase
    {
        //需要显示在对话框里面的信息
        public string DeviceInfo;

        private string logMessage = "";
        public string LogMessage
        {
            get => logMessage;
            set
            {
                SetProperty(ref logMessage, value);
                //拷贝和保存逻辑
                CopyCommand.RaiseCanExecuteChanged();
                SaveCommand.RaiseCanExecuteChanged();
            }
        }

        //拷贝和保存命令
        public DelegateCommand CopyCommand { get; private set; }
        public DelegateCommand SaveCommand { get; private set; }


        //设备信息
        public string FirmwareVersion = "Unavailable";
        public string BootLoaderVersion = "Unavailable";
        public string HardwareVersion = "Unavailable";

        public SupportWindowViewModel()
        {
            // The commands are created before the loaders because the LogMessage setter calls
            // RaiseCanExecuteChanged on them, which would throw on a null command.
            CopyCommand = new DelegateCommand(CopyCommandExecute, CommandCanExecute);
            SaveCommand = new DelegateCommand(SaveCommandExecute, CommandCanExecute);

            LoadDeviceInfo();
            LoadLogContent();
        }

        private void LoadDeviceInfo()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Product Name : " + ThorlabsProduct.ProductName);
            sb.AppendLine("Serial Number : " + ThorlabsProduct.SerialNo);
            sb.AppendLine("Firmware Version : " + ThorlabsProduct.FirmwareVersion);
            sb.AppendLine("Hardware Version : " + ThorlabsProduct.HardwareVersion);
            sb.AppendLine("Software Version : " + ThorlabsProduct.Version);
            sb.AppendLine("------------------------------------------------------------------------------------------------------------------------------");
            DeviceInfo = sb.ToString();
            // Assigning the header through LogMessage enables Copy and Save even when no log file
            // is found.
            LogMessage = DeviceInfo;
        }

        private void LoadLogContent()
        {
            // Example: with SerialNo empty the file is log.txt, and with serial 12345 it is
            // 12345.txt, under Thorlabs\PACU2 in the user's local application data folder.
            string logFileName = ThorlabsProduct.SerialNo == "" ? "log" : ThorlabsProduct.SerialNo;
            string filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Thorlabs\PACU2\" + logFileName + ".txt");
            try
            {
                if (File.Exists(filePath))
                {
                    var fileContent = string.Empty;
                    // FileShare.ReadWrite lets the file be read while another writer keeps it
                    // open.
                    using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    using (StreamReader sr = new StreamReader(fs, Encoding.Default))
                    {
                        fileContent = sr.ReadToEnd();
                    }
                    // An empty file adds nothing, and any read error is swallowed; in both cases
                    // only the header remains.
                    if (string.IsNullOrEmpty(fileContent))
                    {
                        return;
                    }
                    LogMessage += fileContent;
                }
            }
            catch (Exception)
            {
            }
        }

        //拷贝或保存命令的逻辑
        private void CopyCommandExecute()
        {
            Clipboard.SetDataObject(logMessage);
        }

        private void SaveCommandExecute()
        {
            SaveFileDialog save = new SaveFileDialog
            {
                Filter = "Normal text file|*.txt",
                FileName = "log"
            };
            if (save.ShowDialog() == true)
            {
                // File.Create overwrites any existing file at the chosen path.
                using (FileStream fs = File.Create(save.FileName))
                using (StreamWriter ts = new StreamWriter(fs))
                {
                    ts.Write(logMessage);
                }
            }
        }

        private bool CommandCanExecute()
        {
            return !string.IsNullOrEmpty(logMessage);
        }
    }
}
