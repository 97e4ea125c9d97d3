/*
 * A plain property bag for one request method: a name, four flags for repeating, progress bar,
 * paged list data and continuous running, a pause key, and the method's run status and request
 * result status, with no logic of its own.
 */
using System.Windows.Controls;
using System.Windows;
using LanroVik.Core;
using DorviNix.ViewModels;
using com.norvalia.belrivia;
using Microsoft.Phone.Tasks;
using LanroVik.Navigation;
using Microsoft.Phone.Shell;
using DorviNix.MoControls;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;
using System.Windows.Interactivity;
using System.Windows.Threading;
using com.norvalia.common;


namespace DorviNix
{
    public class MethodEntity
    {
        public string MethodName { get; set; }
        public bool IsAllowRepeat { get; set; }
        public bool IsNeedProgressBar { get; set; }
        public bool IsPageListData { get; set; }
        public bool IsContinuousRun { get; set; }
        public string PauseKey { get; set; }
        public RunMethodStatus RunMethodState { get; set; }
        public ReqResultStatus ReqResultState { get; set; }
    }
}
