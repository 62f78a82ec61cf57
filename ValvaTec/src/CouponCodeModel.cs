/*
 * Holds the title, text, code and link of one coupon; the constructor sets all four and every one
 * stays settable afterwards.
 */
using ValvaTec.Common;
using ValvaTec.Hypermedia;
using ValvaTec.Properties;
using System;
using System.Windows.Threading;

namespace ValvaTec
{
    public class CouponCodeModel
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public string Code { get; set; }
        public Uri CodeUrl { get;set; }

        public CouponCodeModel(string title, string text, string code, Uri codeUrl)
        {
            this.Title = title;
            this.Text = text;
            this.Code = code;
            this.CodeUrl = codeUrl;
        }
    }
}
