/*
 * Constructs the AuctionDetailView page by loading its XAML markup.
 */
using System.Windows.Controls;

namespace DorviNix.Views {
	public partial class AuctionDetailView : TMBaseView {
		public AuctionDetailView() {
			InitializeComponent();
		}
	}
}
