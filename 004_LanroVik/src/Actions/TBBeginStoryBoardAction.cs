/*
 * Starts every BeginStoryboard in its own Actions collection against a chosen element when the
 * trigger fires. The target is either an element set directly or one found by name on the page
 * currently shown in the root frame, and the directly set element wins when both are given. Each
 * matching storyboard is stopped, retargeted and then started again from the beginning.
 */
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;

namespace LanroVik.Actions {
    public class TBBeginStoryBoardAction : TargetedTriggerAction<FrameworkElement> {
        public static readonly DependencyProperty SBTargetNameProperty =
            DependencyProperty.Register("SBTargetName", typeof(string), typeof(TBBeginStoryBoardAction), new PropertyMetadata(null, null));

        public static readonly DependencyProperty SBTargetElementProperty =
            DependencyProperty.Register("SBTargetElement", typeof(DependencyObject), typeof(TBBeginStoryBoardAction), new PropertyMetadata(null, null));

        /// <summary>
        /// Actions starts as an empty collection, so Invoke can run before any markup fills it and
        /// simply does nothing.
        /// </summary>
        public TBBeginStoryBoardAction() {
            this.Actions = new System.Windows.TriggerActionCollection();
        }

        public string SBTargetName {
            get { return (string)GetValue(SBTargetNameProperty); }
            set { SetValue(SBTargetNameProperty, value); }
        }

        public DependencyObject SBTargetElement {
            get { return (DependencyObject)GetValue(SBTargetElementProperty); }
            set { SetValue(SBTargetElementProperty, value); }
        }

        public System.Windows.TriggerActionCollection Actions { get; set; }

        /// <summary>
        /// Entries in Actions that are not BeginStoryboard are skipped, and if neither target is
        /// set, no storyboard is touched at all.
        /// </summary>
        protected override void Invoke(object parameter) {
            if (this.Actions != null && this.Actions.Count > 0) {
                foreach (var trigger in Actions) {
                    BeginStoryboard storyboard = trigger as BeginStoryboard;
                    if (storyboard != null) {
                        if (SBTargetElement != null) {
                            // The storyboard is stopped before SetTarget so the new target takes
                            // effect on a fresh run, and Begin then restarts it from time zero.
                            storyboard.Storyboard.Stop();
                            Storyboard.SetTarget(storyboard.Storyboard, SBTargetElement);
                            storyboard.Storyboard.Begin();
                        }
                        else if (!string.IsNullOrEmpty(this.SBTargetName)) {
                            // This needs the root visual to be a PhoneApplicationFrame, or the
                            // direct cast throws; a frame whose content is not a
                            // PhoneApplicationPage makes the name lookup silently do nothing.
                            PhoneApplicationPage phoneApplicationPage = ((PhoneApplicationFrame)Application.Current.RootVisual).Content as PhoneApplicationPage;
                            if (phoneApplicationPage != null) {
                                // FindName searches the page's namescope, so an unknown name
                                // returns null and the storyboard is left as it was.
                                var targetElement = phoneApplicationPage.FindName(SBTargetName);
                                if (targetElement != null && targetElement is DependencyObject) {
                                    storyboard.Storyboard.Stop();
                                    Storyboard.SetTarget(storyboard.Storyboard, targetElement as DependencyObject);
                                    storyboard.Storyboard.Begin();
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
