/*
 * Marks a place in the UI where a tutorial balloon appears and links that place to its neighbours
 * by name. BalloonTutorial finds these spots in the visual tree and chains them by matching
 * BalloonNext to another spot's BalloonName. The spot itself only opens and closes its own
 * TutorialBalloon, one at a time.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace ValvaTec
{
    public partial class BalloonTutorialSpot : UserControl
    {
        /// <summary>
        /// An empty name makes the spot inactive, so it is never added to a chain.
        /// </summary>
        public static readonly DependencyProperty BalloonNameProperty =
            DependencyProperty.Register("BalloonName", typeof (string), typeof (BalloonTutorialSpot),
                new PropertyMetadata(""));

        public static readonly DependencyProperty BalloonOrientationProperty =
            DependencyProperty.Register("BalloonOrientation", typeof(string), typeof(BalloonTutorialSpot),
                new PropertyMetadata(""));

        public static readonly DependencyProperty BalloonTitleProperty =
            DependencyProperty.Register("BalloonTitle", typeof(string), typeof(BalloonTutorialSpot), new PropertyMetadata(""));

        public static readonly DependencyProperty BalloonTextProperty =
            DependencyProperty.Register("BalloonText", typeof(string), typeof(BalloonTutorialSpot), new PropertyMetadata(""));

        public static readonly DependencyProperty BalloonBackProperty =
            DependencyProperty.Register("BalloonBack", typeof(string), typeof(BalloonTutorialSpot), new PropertyMetadata(""));

        /// <summary>
        /// Names the spot whose balloon comes after this one; an empty value ends the chain here.
        /// </summary>
        public static readonly DependencyProperty BalloonNextProperty =
            DependencyProperty.Register("BalloonNext", typeof(string), typeof(BalloonTutorialSpot), new PropertyMetadata(""));

        public string BalloonName
        {
            get { return (string)GetValue(BalloonNameProperty); }
            set { SetValue(BalloonNameProperty, value); }
        }

        public string BalloonOrientation
        {
            get { return (string)GetValue(BalloonOrientationProperty); }
            set { SetValue(BalloonOrientationProperty, value); }
        }

        public string BalloonTitle
        {
            get { return (string) GetValue(BalloonTitleProperty); }
            set { SetValue(BalloonTitleProperty, value); }
        }

        public string BalloonText
        {
            get { return (string) GetValue(BalloonTextProperty); }
            set { SetValue(BalloonTextProperty, value); }
        }

        public string BalloonBack
        {
            get { return (string) GetValue(BalloonBackProperty); }
            set { SetValue(BalloonBackProperty, value); }
        }

        public string BalloonNext
        {
            get { return (string) GetValue(BalloonNextProperty); }
            set { SetValue(BalloonNextProperty, value); }
        }

        public bool IsActive
        {
            get
            {
                return !string.IsNullOrEmpty(BalloonName);
            }
        }

        /// <summary>
        /// The chain starts from the first such spot in tree order; BalloonBack is only tested for
        /// emptiness here.
        /// </summary>
        public bool IsFirst
        {
            get
            {
                return IsActive && string.IsNullOrEmpty(BalloonBack);
            }
        }

        /// <summary>
        /// True when no following spot is named; BalloonTutorial ends its chain through failed name
        /// matches instead of this flag.
        /// </summary>
        public bool IsLast
        {
            get
            {
                return IsActive && string.IsNullOrEmpty(BalloonNext);
            }
        }

        /// <summary>
        /// The open balloon for this spot, or null when none is shown.
        /// </summary>
        private TutorialBalloon _balloon;

        public BalloonTutorialSpot()
        {
            InitializeComponent();
            // Outside the designer the spot is invisible and lets clicks through, serving only as
            // a marker for its balloon.
            if (!DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                Opacity = 0;
                IsHitTestVisible = false;
            }
        }

        /// <summary>
        /// Any balloon already open for this spot is closed first, so repeated calls leave only one
        /// balloon.
        /// </summary>
        public void ShowBalloon(BalloonTutorial tutorial)
        {
            if(_balloon != null) _balloon.Close();
            _balloon = new TutorialBalloon(tutorial, this);

            _balloon.Visibility = Visibility.Hidden;
            _balloon.Visibility = Visibility.Visible;
            _balloon.Show();
        }

        /// <summary>
        /// With no balloon open this only sets the field to null, which lets Stop call it on every
        /// spot in the window.
        /// </summary>
        public void HideBalloon()
        {
            if (_balloon != null) _balloon.Close();
            _balloon = null;
        }

        /// <summary>
        /// Example: an active spot named intro with Next set to save appends " intro Back=
        /// Next=save"; an inactive spot appends " (NotActive)".
        /// </summary>
        public override string ToString()
        {
            return base.ToString() + (IsActive ? string.Format(" {0} Back={1} Next={2}", BalloonName, BalloonBack, BalloonNext) : " (NotActive)");
        }
    }
}
