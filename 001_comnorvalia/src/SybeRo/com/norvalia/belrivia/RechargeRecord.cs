/*
 * Keeps a newest-first list of phone numbers as one shared instance. The constructor loads the
 * saved list once, and each Append reorders, trims and saves it.
 */
using com.norvalia.common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace SybeRo.com.norvalia.belrivia
{
    public class RechargeRecord
    {
        const string RECHARGE_RECORD_HISTORY = "RechargeRecordHistory";
        static private RechargeRecord m_instance;
        static public RechargeRecord GetInstance()
        {
            if (m_instance == null)
            {
                m_instance = new RechargeRecord();
            }
            return m_instance;
        }
        public ObservableCollection<string> History = new ObservableCollection<string>();
        public const int S_MAX_STORAGE_CAPABILITE = 5;

        private RechargeRecord()
        {
            // When the lookup yields null, the empty collection from the field initializer stays.
            var history = IsolatedStorageHelper.GetKeyValue<ObservableCollection<string>>(RECHARGE_RECORD_HISTORY);
            if (history != null)
            {
                History = history;
            }
        }
        public void Append(string phoneNumber)
        {
            // Removing an existing entry first moves a repeated number to the front instead of
            // duplicating it.
            if (History.Contains(phoneNumber))
            {
                History.Remove(phoneNumber);
            }

            // Drops entries from the end until one slot is free. With five entries, one goes, and
            // the insert restores five.
            while (S_MAX_STORAGE_CAPABILITE <= History.Count)
            {
                History.RemoveAt(History.Count - 1);
            }
            History.Insert(0, phoneNumber);

            IsolatedStorageHelper.SaveKeyValue(RECHARGE_RECORD_HISTORY, History);
        }
    }
}
