/*
 * Fills the order detail page's application bar with a pay button and a confirm-receipt button
 * when the attached bar loads. The bar is looked up by name on the page the root frame currently
 * shows, not taken from the attached object.
 */
using System;
using System.Windows;
using System.Windows.Interactivity;
using Microsoft.Phone.Controls;
using LanroVik.Controls;

namespace DorviNix.MisaTo.MoBehaviors {
	/// <summary>
	/// 订单详情页工具条初始化
	/// </summary>
	public class InitOrderDetailAppBar : Behavior<BindableApplicationBar> {
		/// <summary>
		/// These fields keep references to the two buttons created at the latest load.
		/// </summary>
		BindableApplicationBarIconButton payBindableApplicationBarIconButton;
		BindableApplicationBarIconButton confrimBindableApplicationBarIconButton;
		protected override void OnAttached() {
			base.OnAttached();

			this.AssociatedObject.Loaded += AssociatedObject_Loaded;

		}

		void AssociatedObject_Loaded(object sender, RoutedEventArgs e) {
			var currentPage = ((PhoneApplicationFrame)Application.Current.RootVisual).Content as TMBaseView;
			var bar = currentPage.FindName("orderDetial_bindableBar") as BindableApplicationBar;
			// 清空Button
			bar.Buttons.Clear();

			// The buttons are rebuilt on every load, and the clear above keeps repeated Loaded
			// events from stacking duplicates.
			payBindableApplicationBarIconButton = new BindableApplicationBarIconButton {
				Text = "付款",
				IconUri = new System.Uri("/MisaTo/Images/AppBarIcon/bar_pay.png", UriKind.Relative)
			};

			confrimBindableApplicationBarIconButton = new BindableApplicationBarIconButton {
				Text = "确认收货",
				IconUri = new System.Uri("/MisaTo/Images/AppBarIcon/bar_confirm.png", UriKind.Relative)
			};
			// Pay is added before confirm, so it appears first on the bar.
			bar.Buttons.Add(payBindableApplicationBarIconButton);
			bar.Buttons.Add(confrimBindableApplicationBarIconButton);

		}


		protected override void OnDetaching() {
			base.OnDetaching();
		}
	}
}
