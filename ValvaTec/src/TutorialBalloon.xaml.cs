/*
 * Shows one step of a balloon tutorial as a window whose arrow points at the center of the spot's
 * control. The constructor fills the text from the spot and picks the navigation buttons. Once the
 * window has loaded, it places itself beside that control. Each button logs the click and passes
 * navigation back to the shared tutorial object.
 */
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;

namespace ValvaTec
{
    /// <summary>
    /// Form that provides a balloon window for an application tutorial.
    /// </summary>
    public partial class TutorialBalloon : Window
    {
        #region Member Variables
        private readonly BalloonTutorial _tutorial;
        private readonly BalloonTutorialSpot _spot;

        private const int TransparentWindowBorderWidth = 12;
        private const int PointerOffsetFromCorner = 10;
        private const int PointerWidth = 8;
        private const int PointerShadowSpace = 4;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the TutorialBalloon.
        /// </summary>
        public TutorialBalloon(BalloonTutorial tutorial, BalloonTutorialSpot spot)
        {
            _tutorial = tutorial;
            _spot = spot;

            // SourceInitialized fires once the native window handle exists, which WindowUtils
            // needs in order to apply the no-activate style.
            SourceInitialized += (sender, e) =>
            {
                var helper = new System.Windows.Interop.WindowInteropHelper(this);

                WindowUtils.SetNoActivateStyleOnWindowToPreventTopmostWindowFromStealingForegroundStateWhenClickedAndFromAppearingInTaskManagerButAlsoPreventsKeyboardInput(helper.Handle);
            };

            InitializeComponent();

            // A Window subclass does not pick up the implicit style keyed to Window, so the style
            // is looked up and applied here.
            Style = (System.Windows.Style)FindResource(typeof(Window));

            TitleText.Text = spot.BalloonTitle;
            BodyText.Text = spot.BalloonText;

            CloseButton.Visibility = Visibility.Visible;
            // A spot that is both first and last shows only Finish and Close.
            BackButton.Visibility = spot.IsFirst ? Visibility.Collapsed : Visibility.Visible;
            NextButton.Visibility = spot.IsLast ? Visibility.Collapsed : Visibility.Visible;
            FinishButton.Visibility = spot.IsLast ? Visibility.Visible : Visibility.Collapsed;

            Loaded += TutorialBalloon_Loaded;
        }
        /// <summary>
        /// Positioning waits for Loaded because ActualWidth and ActualHeight are only known after
        /// layout.
        /// </summary>
        private void TutorialBalloon_Loaded(object sender, RoutedEventArgs e)
        {
            var point = GetControlCenter(_spot);
            // Any orientation other than "Top", including null, takes the right-arrow branch. With
            // a 300x150 balloon and a center at (500,400), the "Top" branch gives Left 230 and Top
            // 254.
            if (_spot.BalloonOrientation == "Top")
            {
                ArrowBottom.Visibility = Visibility.Visible;
                ArrowRight.Visibility = Visibility.Hidden;
                Left = point.X - this.ActualWidth + 30;
                Top = point.Y - this.ActualHeight + 4;
            }
            else
            {
                ArrowBottom.Visibility = Visibility.Hidden;
                ArrowRight.Visibility = Visibility.Visible;
                Left = point.X - this.ActualWidth + 4;
                Top = point.Y - this.ActualHeight + 30;
            }
        }

        private System.Windows.Point GetControlCenter(System.Windows.Controls.Control control)
        {
            var result = control.PointToScreen(new System.Windows.Point(control.ActualWidth / 2, control.ActualHeight / 2));

            // PointToScreen returns device pixels, and this converts them to the
            // device-independent units that Left and Top use.
            return PresentationSource.FromVisual(control).CompositionTarget.TransformFromDevice.Transform(result);
        }
        #endregion

        #region Event Listeners
        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            Log.User($"TutorialBalloon {_spot.BalloonName}", nameof(BackButton_Click));
            _tutorial.Back(_spot);
        }

        private void NextButton_Click(object sender, RoutedEventArgs e)
        {
            Log.User($"TutorialBalloon {_spot.BalloonName}", nameof(NextButton_Click));
            _tutorial.Next(_spot);
        }

        private void FinishButton_Click(object sender, RoutedEventArgs e)
        {
            Log.User($"TutorialBalloon {_spot.BalloonName}", nameof(FinishButton_Click));
            // Finish calls Stop, while Close calls Cancel, so the tutorial can tell completion
            // apart from abandonment.
            _tutorial.Stop();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Log.User($"TutorialBalloon {_spot.BalloonName}", nameof(CloseButton_Click));
            _tutorial.Cancel();
        }
        #endregion
    }
}
