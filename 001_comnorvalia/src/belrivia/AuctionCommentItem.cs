/*
 * Holds one comment record read from JSON by Newtonsoft.Json, with custom converters for
 * HTML-encoded text, a numeric flag, a numeric rating enum and a nested JSON map. The constructor
 * runs Reset, so every string starts empty rather than null and SkuMap starts as an empty
 * dictionary.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using com.norvalia.common;
using com.norvalia.communication;

namespace com.norvalia.belrivia
{
    public class AuctionCommentItem
    {
        public string Id{get;set;}

        public string UserId{get;set;}

        [JsonConverter(typeof(HtmlConverter))]
        public string UserNick { get; set; }

        public int UserStar{get;set;}

        [JsonConverter(typeof(NumToBoolExtConverter))]
        public Boolean Annoy{get;set;}

        [JsonConverter(typeof(Num2EnumConverter<AddCommentParam.CommentResult>))]
        public AddCommentParam.CommentResult RateType{get;set;}

        [JsonConverter(typeof(HtmlConverter))]
        public string Feedback{get;set;}

        public DateTime FeedbackDate {get;set;}

        public string Reply{get;set;}

        [JsonConverter(typeof(Json2DictConverter<Dictionary<string, string>>))]
        public Dictionary<String, String> SkuMap { get; set; }

        public AuctionCommentItem()
        {
            // Json.NET calls this parameterless constructor before setting properties, so any
            // field absent from the JSON keeps the Reset value.
            Reset();
        }

        public void Reset()
        {
            Id = "";
            UserId = "";
            UserNick = "";
            UserStar = 0;
            Annoy = false;
            RateType = AddCommentParam.CommentResult.None;
            Feedback = "";
            // With no date in the JSON, the item shows the local time it was created rather than
            // DateTime.MinValue.
            FeedbackDate = DateTime.Now;
            Reply = "";
            SkuMap = new Dictionary<string, string>();
        }
    }
}
