/*
 * Focuses the attached control when it loads, but only while the root frame is showing a phone
 * page.
 */
using Microsoft.Phone.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace DorviNix.MisaTo.MoBehaviors {
	/// <summary>
	/// 控件自动获取焦点，避免父级控件（如listbox）等滚动
	/// </summary>
	public class ControlAutoGotFocusBehavior : Behavior<Control> {

		protected override void OnAttached() {
			base.OnAttached();
			// Focus is requested on every Loaded event, not only the first.
			this.AssociatedObject.Loaded += (s, e) => {
				var page = ((PhoneApplicationFrame)Application.Current.RootVisual).Content as PhoneApplicationPage;
				if (page != null) {
					this.AssociatedObject.Focus();
				}
			};
		}

		protected override void OnDetaching() {
			base.OnDetaching();
		}
	}
}
