/*
 * Coupon page view model that fills an observable list of coupon rows, either from the shared
 * model's current offers or, in design mode, from built-in test data. Each row gets a 1-based list
 * position. The page's back-link text and title are copied from the same list the rows come from.
 * PopulateFromModel replaces the collection instead of mutating it, so it raises a change
 * notification for OfferList on every exit path.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using static ValvaTec.SDK.BestAndOfferLists;

namespace ValvaTec
{
    public class CouponPageViewModel : OfferListPageViewModelBase, INotifyPropertyChanged
    {
        public ObservableCollection<CouponViewModel> OfferList { get; set; }

        public CouponPageViewModel(IAppWindow parent) : base(parent)
        {
        }

        protected override string GetListName()
        {
            // Uses nameof, so renaming BestAndOfferLists.CouponList changes this returned
            // string.
            return nameof(CouponList);
        }

        /// <summary>
        /// Rows built here get a null window, so clicking them closes nothing.
        /// </summary>
        protected override void InitDesignMode()
        {
            OfferList = new ObservableCollection<CouponViewModel>();

            var complete = new DomainModelTestData.Complete();
            var listPosition = 1;
            foreach (var offer in complete.Coupons.Items)
                OfferList.Add(new CouponViewModel(null, offer, listPosition++));

            BackLinkText = complete.Coupons.BacklinkText;
            ListTitle = complete.Coupons.Title;
        }

        protected override void PopulateFromModel()
        {
            var offerLists = Global.Model.CurrentOffers;
            if (offerLists == null)
            {
                // When there are no offers at all, the list is cleared to null. This differs from
                // the empty collection used when offers exist but contain no coupon list.
                OfferList = null;
                OnPropertyChanged(nameof(OfferList));
                return;
            }

            OfferList = new ObservableCollection<CouponViewModel>();

            // Only the first coupon list is used. If there is none, the collection stays empty and
            // the back-link text and title keep their previous values.
            var couponList = offerLists.OfferLists?.FirstOrDefault(x => x is CouponList) as CouponList;
            if (couponList != null)
            {
                BackLinkText = couponList.BacklinkText;
                ListTitle = couponList.Title;

                var listPosition = 1;
                foreach (var offer in couponList.Items)
                    OfferList.Add(new CouponViewModel(_parent, offer, listPosition++));
            }

            OnPropertyChanged(nameof(OfferList));
        }
    }

    public class DesignTimeCouponPageViewModel : CouponPageViewModel
    {
        public DesignTimeCouponPageViewModel() : base(null)
        {
        }
    }
}
