using Newtonsoft.Json;
using com.norvalia.communication;

namespace com.norvalia.belrivia
{
    public class CollectionAuctionItem
    {
        public CollectionAuctionItem()
        {
            Reset();
        }

        /// <summary>
        /// Gives every property an empty string, so nothing is null until the server data
        /// overwrites it.
        /// </summary>
        public void Reset()
        {
            Title = "";
            ItemNumId = "";
            Price = "";
            PicUrl = "";
            Seller = "";
            CollectorCount = "";
            InfoId = "";
        }

        public string Title { get; set; }

        public string ItemNumId { get; set; }

        public string Price { get; set; }

        /// <summary>
        /// PicUrl is read and written through PixSizeConverter rather than taken as it is.
        /// </summary>
        [JsonConverter(typeof(PixSizeConverter))]
        public string PicUrl { get; set; }


        public string Seller { get; set; }

        public string CollectorCount { get; set; }

        public string InfoId { get; set; }
    }
}
