/*
 * Shows one shared indeterminate progress bar in a single static popup, with a counter so that
 * overlapping callers can show and hide it independently. Each Show or ShowInRect adds one and
 * each Hide removes one. The popup closes only when the count falls to zero, while HideAll closes
 * it at once and clears the count.
 */
using Microsoft.Phone.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using LanroVik.Core;

namespace LanroVik.Controls
{
    public class TBProgressBar : PerformanceProgressBar
    {
        private static Popup pp = new Popup();
        private static TBProgressBar pgb = new TBProgressBar();

        private static Rect defaultRect = new Rect(10, 0, 460, 22);

        private static int count = 0;

        public TBProgressBar()
            : base()
        {
            this.IsIndeterminate = true;
            this.IsHitTestVisible = false;
        }

        public static void ShowInRect(Rect rect)
        {
            // ShowInRect applies the rectangle on every call, even when the popup is already open,
            // unlike Show, which keeps the current position.
            if (!pp.IsOpen)
            {
                pp.HorizontalOffset = rect.X;
                pp.VerticalOffset = rect.Y;
                pgb.Width = rect.Width;
                pgb.Height = rect.Height;
                pp.Child = pgb;
                pp.IsOpen = true;
            }
            else
            {
                pp.HorizontalOffset = rect.X;
                pp.VerticalOffset = rect.Y;
                pgb.Width = rect.Width;
                pgb.Height = rect.Height;
            }
            count++;
        }

        public static void Show()
        {
            count++;
            TBLog.WriteLine("TBProgressBar show count = " + count);
            if (!pp.IsOpen)
            {
                pp.HorizontalOffset = defaultRect.X;
                pp.VerticalOffset = defaultRect.Y;
                pgb.Width = defaultRect.Width;
                pgb.Height = defaultRect.Height;
                pp.Child = pgb;
                pp.IsOpen = true;
                TBLog.WriteLine("TBProgressBar did show!");
            }
        }

        public static void Hide()
        {

            count--;
            TBLog.WriteLine("TBProgressBar hide count = " + count);
            // Example: Show, Show, Hide leaves count at 1 and the bar open, and a further Hide
            // reaches 0 and closes it. An extra Hide drives count to -1, which is reset to 0.
            if (count <= 0)
            {
                count = 0;
                pp.IsOpen = false;
                TBLog.WriteLine("TBProgressBar did hide!");
            }

        }

        internal static void HideAll()
        {
            TBLog.WriteLine("TBProgressBar hide all");
            count = 0;
            pp.IsOpen = false;
        }
    }
}
