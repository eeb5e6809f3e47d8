/*
 * Shows desktop alerts in the top-right corner and tracks each one by a serial number and a key,
 * so that it can be closed later and a waiting thread can be released. Every public method runs
 * its work on the WPF dispatcher. ShowMessage waits for that work to finish and returns the
 * message object bound to the alert. When an alert closes, Alert_Closed removes its entry from the
 * two-level dictionary and sets its ManualResetEvent, if it has one.
 */
using Prism.Commands;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using PACU2.Shared.Interfaces;
using System.Windows;
using Telerik.Windows.Controls;
using System.Threading;

namespace PACU2.Shell.Alert
{
    public class AlertService : IAlertService
    {
        RadDesktopAlertManager manager;
        /// <summary>
        /// The outer key is the serial number and the inner key is the alert key. Each entry pairs
        /// the shown alert with an optional event that is set when the alert closes. An inner
        /// dictionary is not removed when it becomes empty.
        /// </summary>
        ConcurrentDictionary<string, ConcurrentDictionary<string, (RadDesktopAlert, ManualResetEvent?)>> alertsDic = new();

        public AlertService()
        {
            manager = new RadDesktopAlertManager(AlertScreenPosition.TopRight, new Point(0, 0), 5);
        }

        public void Close(string serialNumber, string key)
        {
            // Returns before anything is closed. An unknown serial number or key does nothing, and
            // the dictionary entry is removed later by Alert_Closed.
            Application.Current.Dispatcher.InvokeAsync(() => 
            {
                if(alertsDic.TryGetValue(serialNumber, out var keyAlertDic))
                {
                    if(keyAlertDic.TryGetValue(key, out var alert))
                    {
                        manager.CloseAlert(alert.Item1, true);
                    }
                }
            });
        }

        public void CloseAll()
        {
            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                manager.CloseAllAlerts(true);
            });
        }

        public void ShowCustomControl(string serialNumber, string key, object content, ManualResetEvent? resetEvent)
        {
            Application.Current.Dispatcher.InvokeAsync(() => 
            {
                // If an alert already exists for the same serial number and key, this throws
                // instead of showing a second one.
                if(alertsDic.TryGetValue(serialNumber, out var keyAlertDic) && keyAlertDic.TryGetValue(key, out var alert))
                {
                    throw new Exception(string.Format("Same alert of {0} and {1} already exists!", serialNumber, key));
                }

                RadDesktopAlert desktopAlert = new RadDesktopAlert()
                {
                    Content = content,
                    ShowCloseButton = false,
                    ShowMenuButton = false,
                    CanAutoClose = false,
                    CanMove = true,
                    Command = new DelegateCommand<object>(OKCommandExecute),
                };

                desktopAlert.Style = Application.Current.FindResource("CustomDesktopAlertStyle") as Style;

                // TryAdd keeps any existing inner dictionary for this serial number, so the
                // indexer on the next line finds one either way.
                alertsDic.TryAdd(serialNumber, new ConcurrentDictionary<string, (RadDesktopAlert, ManualResetEvent?)>());
                alertsDic[serialNumber].TryAdd(key, (desktopAlert, resetEvent));
                // The entry is registered before the handler is attached, so Alert_Closed can find
                // the entry and signal its event.
                desktopAlert.Closed += Alert_Closed;
              
                manager.ShowAlert(desktopAlert, true);
            });
        }

        public IAlertMessage ShowMessage(string serialNumber, string key, string header, string content, ManualResetEvent? resetEvent)
        {
            // Result waits until the dispatcher has run the callback. The AlertMessage returned is
            // therefore the same instance that was set as the alert's DataContext.
            return Application.Current.Dispatcher.InvokeAsync(() => 
            {
                if (alertsDic.TryGetValue(serialNumber, out var keyAlertDic) && keyAlertDic.TryGetValue(key, out var alert))
                {
                    throw new Exception(string.Format("Same alert of {0} and {1} already exists!", serialNumber, key));
                }

                AlertMessage alertMessage = new AlertMessage()
                {
                    Header = header,
                    Content = content,
                };

                RadDesktopAlert desktopAlert = new RadDesktopAlert()
                {
                    ShowCloseButton = false,
                    ShowMenuButton = false,
                    CanAutoClose = false,
                    CanMove = true,
                    Command = new DelegateCommand<object>(OKCommandExecute),
                    DataContext = alertMessage,
                };

                desktopAlert.Style = Application.Current.FindResource("DefaultDesktopAlertStyle") as Style;

                alertsDic.TryAdd(serialNumber, new ConcurrentDictionary<string, (RadDesktopAlert, ManualResetEvent?)>());
                alertsDic[serialNumber].TryAdd(key, (desktopAlert, resetEvent));
                desktopAlert.Closed += Alert_Closed;

                manager.ShowAlert(desktopAlert, true);

                return alertMessage;
            }).Result;
        }

        private void Alert_Closed(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            Application.Current.Dispatcher.InvokeAsync(() => 
            {
                var currentAlert = sender as RadDesktopAlert;
                if(currentAlert != null)
                {
                    // The handler only has the alert instance, not its keys, so it scans the
                    // entries of every serial number. Removing entries while enumerating a
                    // ConcurrentDictionary is allowed.
                    foreach(var dic in alertsDic.Values)
                    {                       
                        foreach(var keyAlert in dic)
                        {
                            if(keyAlert.Value.Item1.Equals(currentAlert))
                            {
                                dic.TryRemove(keyAlert.Key, out var value);
                                // Setting the event releases any thread that is waiting for this
                                // alert to close.
                                value.Item2?.Set();
                            }
                        }                        
                    }
                }
            });
        }

        /// <summary>
        /// Runs as the alert's Command. Only a RadDesktopAlert parameter closes an alert; any other
        /// object is ignored. Closing the alert raises Closed, which leads to Alert_Closed.
        /// </summary>
        private void OKCommandExecute(object obj)
        {
            var alert = obj as RadDesktopAlert;
            if (alert != null)
            {
                Application.Current.Dispatcher.InvokeAsync(() => 
                {
                    manager.CloseAlert(alert, true);
                });
            }
        }
    }
}
