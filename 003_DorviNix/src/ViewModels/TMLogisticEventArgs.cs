/*
 * Event arguments that carry a request event id, -1 by default, and a logistics item for the
 * receiver.
 */
using LanroVik.ViewModels;
namespace DorviNix.ViewModels
{
    public class TMLogisticEventArgs : System.EventArgs
    {
        public OrderDetailLogisticsItemData item;
        public int m_eventID = -1;
        public TMLogisticEventArgs(int eventID)
        {
            m_eventID = eventID;
        }
    }
}
