/*
 * Shows one VehicleInsuranceInput offer as a card with advantage labels, a title, sample text and
 * a free-text input, and opens the offer's continuation URL with that input filled in. The
 * constructor copies the offer fields once, and the Is…Visible properties derive visibility from
 * them. The design-time subclass passes a null offer and sets sample values directly.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;
using static ValvaTec.SDK.BestAndOfferLists;
using JsonPath;
using System.Web;

namespace ValvaTec
{
    public class VehicleInsuranceInputViewModel : OfferViewModelBase
    {
        private readonly IAppWindow _offerWindow;
        private readonly VehicleInsuranceInput _offer;
        private readonly int _listPosition;

        public string AdvantageTop { get; set; }
        public bool IsAdvantageTopVisible => !string.IsNullOrEmpty(AdvantageTop);

        public string AdvantageText { get; set; }
        public bool IsAdvantageTextVisible => !string.IsNullOrEmpty(AdvantageText);

        public string AdvantageComment { get; set; }

        public string Title { get; set; }
        public bool IsTitleVisible => !string.IsNullOrEmpty(Title);

        public string SampleText { get; set; }

        public Uri ContinuationUrl { get; set; }

        public string Input { get; set; }

        public ICommand ClickoutCommand { get; set; }
        public bool CanClickout
        {
            get { return true; }
        }

        public VehicleInsuranceInputViewModel(IAppWindow offerWindow, VehicleInsuranceInput offer, int listPosition)
        {
            _offerWindow = offerWindow;
            _offer = offer;
            _listPosition = listPosition;

            // With a null offer nothing is copied and ClickoutCommand stays null.
            if (offer != null)
            {
                AdvantageTop = AdvantageTypeToAdvantageTop(offer.AdvantageType);
                AdvantageText = AdvantageTypeToAdvantageText(offer.AdvantageType, offer.AdvantageFormatted);
                AdvantageComment = AdvantageTypeToAdvantageComment(offer.AdvantageType);

                Title = offer.Title;
                SampleText = offer.SampleText;
                ContinuationUrl = offer.ContinuationUrl;
                // CanClickout always returns true, so the command is never disabled.
                ClickoutCommand = new RelayCommand(HandleClickoutCommand, x => CanClickout);
            }
        }

        private void HandleClickoutCommand(object obj)
        {
            Log.User($"VehicleInsuranceInput [{Input}]");

            // An empty input does nothing beyond the log entry. Otherwise every "[input]" token in
            // the absolute URL is replaced by the URL-encoded input, so a space becomes "+", and
            // the result is passed to Process.Start.
            if (!string.IsNullOrEmpty(Input))
            {
                var url = ContinuationUrl.AbsoluteUri.Replace("[input]", HttpUtility.UrlEncode(Input));

                if (!string.IsNullOrEmpty(url))
                {
                    Process.Start(url);
                }
            }
        }
    }

    public class DesignTimeVehicleInsuranceInputViewModel : VehicleInsuranceInputViewModel
    {
        public DesignTimeVehicleInsuranceInputViewModel() : base(null, null, 0)
        {
            AdvantageTop = "BIS ZU";
            AdvantageText = "66%";
            AdvantageComment = "RABATT";

            Title = "Bitte Kennzeichen eingeben:";
            SampleText = @"z.B. M für München";
            Input = "HEI";
            ContinuationUrl = new Uri(@"http://www.vehicle-quotes.example/?okz=[input]");
        }
    }
}
