/*
 * Fetches an auction's HTML detail through an Item, wraps it in a full HTML page, saves that page
 * to isolated storage and hands the file name to the item data. Callers chain SetParams and
 * SetItemData before FetchData, because the callback reads both fileName and itemData. Results
 * arrive through RequestCallbackFunc, which acts only on event 228.
 */
using LanroVik.MVVM.Contracts;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using com.norvalia.belrivia;
using Microsoft.Phone.Controls;
using com.norvalia.common;

namespace DorviNix.ViewModels
{
    public class AuctionPictureAndWordModeItemModel : ItemModelBase
    {
        //param = {{AuctionId String }}
        private const string _detailHtmlURL = "AuctionPictureAndWord.html";

        private Item item;
        private AuctionPictureAndWordModeItemData itemData;
        private string fileName;

        public AuctionPictureAndWordModeItemModel()
        {
            item = new Item();
            SetImpPro(item);
        }

        public AuctionPictureAndWordModeItemModel SetParams(string auctionId)
        {
            item.AuctionId = auctionId;
            fileName = _detailHtmlURL;
            return this;
        }

        public AuctionPictureAndWordModeItemModel SetItemData(AuctionPictureAndWordModeItemData itemdata)
        {
            itemData = itemdata;
            return this;
        }

        public AuctionPictureAndWordModeItemModel FetchData()
        {
            item.FetchAuctionHtmlDetail(null);
            return this;
        }

        public override void RequestCallbackFunc(int eId, TbResultCode rId)
        {
            switch (eId)
            {
                case 228:
                    // Runs for both success and failure results; only a success writes the file.
                    SetMethod("AUCTION_PICTURE_WORD_REQ");
                    if (rId == TbResultCode.RESULT_SUCCESS)
                    {
                        // A non-string detail gives null here, and AppendLine(null) adds just a
                        // line break, so the saved page then has an empty body.
                        string descHtml = item.AuctionHtmlDetail as string;
                        StringBuilder htmlText = new StringBuilder();
                        htmlText.AppendLine("<html>")
                            .AppendLine("<head>")
                            .AppendLine("<meta http-equiv=\"X-UA-Compatible\" content=\"IE=EmulateIE7\" />")
                            .AppendLine("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" />")
                            .AppendLine("</head>")
                            .AppendLine("<body>")
                            .AppendLine(descHtml)
                            .AppendLine("</body>")
                            .AppendLine("</html>");
                        // The file is written before the URL is assigned, so anything that reads
                        // AuctionPictureAndWordModeUrl afterwards finds the file already saved.
                        IsolatedStorageHelper.SavePersistFile(fileName, htmlText.ToString());
                        itemData.AuctionPictureAndWordModeUrl = fileName;
                    }
                    break;
                default:

                    break;
            }
        }
    }
}
