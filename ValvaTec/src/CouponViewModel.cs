/*
 * View model for one coupon row. The constructor copies display text, links and code from the
 * coupon, derives advantage text, image and comment from its advantage type, and wires a clickout
 * command. The visibility properties are computed on each read from the current values. A click
 * logs the row's list position, closes the owning window if one was given, and then hands the
 * coupon and position to the clickout helper.
 */
using System;
using System.Linq;
using System.Windows.Input;
using static ValvaTec.SDK.BestAndOfferLists;

namespace ValvaTec
{
    public class CouponViewModel : OfferViewModelBase
    {
        private readonly IAppWindow _offerWindow;
        private readonly Coupon _offer;
        private readonly int _listPosition;

        public string AdvantageText { get; set; }

        public bool IsAdvantageTextVisible => !String.IsNullOrEmpty(AdvantageText);

        public string AdvantageImage { get; set; }

        public bool IsAdvantageImageVisible => !String.IsNullOrEmpty(AdvantageImage);

        public string AdvantageComment { get; set; }

        public string Title { get; set; }

        public bool IsTitleVisible => !String.IsNullOrEmpty(Title);

        public string Description { get; set; }

        public string Conditions { get; set; }

        public bool IsConditionsVisible => !String.IsNullOrEmpty(Conditions);

        /// <summary>
        /// True when either a code or a code URL is present; a click URL alone does not show the
        /// indicator.
        /// </summary>
        public bool IsCodeIndicatorVisible => !String.IsNullOrEmpty(Code) || CodeUrl != null;

        public Uri ClickUrl { get; set; }

        public string Code { get; set; }

        public Uri CodeUrl { get; set; }

        public ICommand ClickoutCommand { get; set; }

        /// <summary>
        /// Clickout is possible with any one of a click URL, a non-empty code or a code URL.
        /// </summary>
        public bool CanClickout => ClickUrl != null || !String.IsNullOrEmpty(Code) || CodeUrl != null;

        public CouponViewModel(IAppWindow offerWindow, Coupon offer, int listPosition)
        {
            _offerWindow = offerWindow;
            _offer = offer;
            _listPosition = listPosition;

            // A null coupon leaves every property unset and ClickoutCommand null; the design-time
            // subclass relies on this and fills its texts by hand.
            if (offer != null)
            {
                AdvantageText = AdvantageTypeToAdvantageText(offer.AdvantageType, offer.AdvantageFormatted);
                AdvantageImage = AdvantageTypeToAdvantageImage(offer.AdvantageType);
                AdvantageComment = AdvantageTypeToAdvantageComment(offer.AdvantageType);
                Title = offer.Title;
                Description = offer.Description;
                // Each condition gets a "- " prefix and the results are joined with the platform
                // newline; for example, conditions A and B become "- A", a newline, then "- B".
                Conditions = String.Join(Environment.NewLine, offer.Conditions.ToList().Select(x => "- " + x).ToArray());
                ClickUrl = offer.ClickUrl;
                Code = offer.Code;
                CodeUrl = offer.CodeUrl;

                // The command's enabled state reads CanClickout, so it reflects the link and code
                // values at the moment it is queried.
                ClickoutCommand = new RelayCommand(HandleClickoutCommand, x => CanClickout);
            }
        }

        private void HandleClickoutCommand(object obj)
        {
            Log.User($"Coupon {_listPosition}", nameof(HandleClickoutCommand));

            _offerWindow?.Close();
            ClickoutHelper.Clickout(_offer, _listPosition);
        }
    }

    public class DesignTimeCouponViewModel : CouponViewModel
    {
        public DesignTimeCouponViewModel() : base(null, null, 0)
        {
            AdvantageImage = "../Assets/DesignView/coupon_special.png";
            AdvantageComment = "SPECIAL";
            Title = "Ein Beispiel-Coupon";
            Description = "Lorem ipsum dolor sit amet, consectetur adipiscing elit, sed do eiusmod tempor.";
            Conditions = "- Ut enim ad minim veniam, quis nostrud\r\n- Duis aute irure dolor in reprehenderit\r\n- Excepteur sint occaecat";
        }
    }
}
