using System;
using System.Collections.Generic;
using System.Management;

namespace WMIConn
{
    /// <summary>
    /// Kinds of registry change to watch; Created and Deleted watch the subkeys under the key,
    /// Modified watches the key's own values.
    /// </summary>
    [Flags]
    public enum RegEventType
    {
        Created = 1,
        Deleted = 2,
        Modified = 4
    }

    public class WMIRegistryChangeNotificationEventArgs : EventArgs
    {
        public bool Changed { get; set; }
    }

    /// <summary>
    /// Watches a registry key through WMI registry events (root\default) and raises
    /// OnRegChangeNotify on the WMI event thread for every change reported.
    /// </summary>
    public class WMIEventHelper
    {
        public delegate void WMIEventNotificationEventHandler(EventArgs e);

        public event WMIEventNotificationEventHandler OnRegChangeNotify;

        private readonly List<ManagementEventWatcher> watchers = new List<ManagementEventWatcher>();

        /// <summary>
        /// keyPath is written as in WQL, with doubled backslashes; a trailing separator is dropped.
        /// The whole key is watched (valueName is not used). A failed query (no WMI) is only logged.
        /// </summary>
        public void InitListenWMIRegistryEvent(string hive, string keyPath, string valueName, RegEventType eventType)
        {
            string key = keyPath.TrimEnd('\\');
            List<string> queries = new List<string>();

            if ((eventType & (RegEventType.Created | RegEventType.Deleted)) != 0)
            {
                queries.Add(String.Format("SELECT * FROM RegistryTreeChangeEvent WHERE Hive='{0}' AND RootPath='{1}'", hive, key));
            }
            if ((eventType & RegEventType.Modified) != 0)
            {
                queries.Add(String.Format("SELECT * FROM RegistryKeyChangeEvent WHERE Hive='{0}' AND KeyPath='{1}'", hive, key));
            }

            foreach (string query in queries)
            {
                try
                {
                    ManagementEventWatcher watcher = new ManagementEventWatcher(new ManagementScope(@"\\.\root\default"), new WqlEventQuery(query));
                    watcher.EventArrived += (sender, e) =>
                    {
                        if (OnRegChangeNotify != null)
                        {
                            OnRegChangeNotify(new WMIRegistryChangeNotificationEventArgs { Changed = true });
                        }
                    };
                    watcher.Start();
                    watchers.Add(watcher);
                }
                catch (Exception e)
                {
                    SELSALIO.Utility.LogWrite.WriteToLog(false, "[WMIEventHelper]" + e.ToString());
                }
            }
        }
    }
}
