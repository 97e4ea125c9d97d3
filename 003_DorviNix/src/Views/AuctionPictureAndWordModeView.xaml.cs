/*
 * Constructs the AuctionPictureAndWordModeView page by loading its XAML markup.
 */
using System.Windows.Controls;

namespace DorviNix.Views {
	public partial class AuctionPictureAndWordModeView : TMBaseView {
		public AuctionPictureAndWordModeView() {
			InitializeComponent();
		}
	}
}
