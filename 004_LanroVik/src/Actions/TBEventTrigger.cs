/*
 * Lets an EventTrigger name its source element by string. When TargetName changes to a non-empty
 * value, the callback looks that name up on the page the root frame currently shows and, if it is
 * found, makes it the trigger's SourceObject.
 */
using System.Windows.Interactivity;
using Microsoft.Phone.Controls;
using System.Windows;

namespace LanroVik.Actions
{
    public class TBEventTrigger : EventTrigger
    {
        public string TargetName
        {
            get { return (string)GetValue(TargetNameProperty); }
            set { SetValue(TargetNameProperty, value); }
        }

        public static readonly DependencyProperty TargetNameProperty = DependencyProperty.Register("TargetName", typeof(string), typeof(TBEventTrigger), new PropertyMetadata(null, OnTargetNameChanged));

        /// <summary>
        /// The lookup runs only when the value changes, against whichever page is displayed at that
        /// moment. A null or empty name, a root visual that is not a PhoneApplicationFrame,
        /// non-page frame content, or a name missing from the page all leave SourceObject
        /// unchanged.
        /// </summary>
        private static void OnTargetNameChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            string targetName = e.NewValue as string;
            if (!string.IsNullOrEmpty(targetName))
            {
                PhoneApplicationFrame frame = Application.Current.RootVisual as PhoneApplicationFrame;
                PhoneApplicationPage page = frame != null ? frame.Content as PhoneApplicationPage : null;
                if (page != null)
                {
                    object targetObject = page.FindName(targetName);
                    if (targetObject != null)
                    {
                        (sender as TBEventTrigger).SourceObject = targetObject;
                    }
                }
                
            }
        }
    }
}
