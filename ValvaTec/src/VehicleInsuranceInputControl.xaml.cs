namespace ValvaTec
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public partial class VehicleInsuranceInputControl
    {
        /// <summary>
        /// Text properties default to an empty string, so an unbound text shows nothing rather than
        /// null.
        /// </summary>
        public static readonly DependencyProperty AdvantageTopProperty = DependencyProperty.Register(
            "AdvantageTop",
            typeof(string),
            typeof(VehicleInsuranceInputControl),
            new PropertyMetadata(""));

        /// <summary>
        /// Visibility flags default to false, so the top advantage stays hidden until a caller sets
        /// this to true.
        /// </summary>
        public static readonly DependencyProperty IsAdvantageTopVisibleProperty = DependencyProperty.Register(
            "IsAdvantageTopVisible",
            typeof(bool),
            typeof(VehicleInsuranceInputControl),
            new PropertyMetadata(default(bool)));
            
        /// <summary>
        /// Wrappers should only call GetValue and SetValue. Bindings and XAML set the value
        /// directly and skip any other logic placed here.
        /// </summary>
        public string AdvantageTop
        {
            get
            {
                return (string)GetValue(AdvantageTopProperty);
            }

            set
            {
                SetValue(AdvantageTopProperty, value);
            }
        }

        public bool IsAdvantageTopVisible
        {
            get
            {
                return (bool)GetValue(IsAdvantageTopVisibleProperty);
            }

            set
            {
                SetValue(IsAdvantageTopVisibleProperty, value);
            }
        }

        /// <summary>
        /// Each registered name must equal its wrapper property's name, or XAML bindings to that
        /// name fail.
        /// </summary>
        public static readonly DependencyProperty AdvantageTextProperty = DependencyProperty.Register(
            "AdvantageText",
            typeof(string),
            typeof(VehicleInsuranceInputControl),
            new PropertyMetadata(""));

        public static readonly DependencyProperty IsAdvantageTextVisibleProperty = DependencyProperty.Register(
            "IsAdvantageTextVisible",
            typeof(bool),
            typeof(VehicleInsuranceInputControl),
            new PropertyMetadata(default(bool)));

        public string AdvantageText
        {
            get
            {
                return (string)GetValue(AdvantageTextProperty);
            }

            set
            {
                SetValue(AdvantageTextProperty, value);
            }
        }

        public bool IsAdvantageTextVisible
        {
            get
            {
                return (bool)GetValue(IsAdvantageTextVisibleProperty);
            }

            set
            {
                SetValue(IsAdvantageTextVisibleProperty, value);
            }
        }

        /// <summary>
        /// Unlike the top advantage, advantage text and title, this comment has no matching
        /// visibility flag.
        /// </summary>
        public static readonly DependencyProperty AdvantageCommentProperty = DependencyProperty.Register(
            "AdvantageComment",
            typeof(string),
            typeof(VehicleInsuranceInputControl),
            new PropertyMetadata(""));
            
        public string AdvantageComment
        {
            get
            {
                return (string)GetValue(AdvantageCommentProperty);
            }

            set
            {
                SetValue(AdvantageCommentProperty, value);
            }
        }
        
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
            "Title",
            typeof(string),
            typeof(VehicleInsuranceInputControl),
            new PropertyMetadata(""));

        public static readonly DependencyProperty IsTitleVisibleProperty = DependencyProperty.Register(
            "IsTitleVisible",
            typeof(bool),
            typeof(VehicleInsuranceInputControl),
            new PropertyMetadata(default(bool)));

        public string Title
        {
            get
            {
                return (string)GetValue(TitleProperty);
            }

            set
            {
                SetValue(TitleProperty, value);
            }
        }

        public bool IsTitleVisible
        {
            get
            {
                return (bool)GetValue(IsTitleVisibleProperty);
            }

            set
            {
                SetValue(IsTitleVisibleProperty, value);
            }
        }

        public static readonly DependencyProperty SampleTextProperty = DependencyProperty.Register(
            "SampleText",
            typeof(string),
            typeof(VehicleInsuranceInputControl),
            new PropertyMetadata(""));

        public string SampleText
        {
            get
            {
                return (string)GetValue(SampleTextProperty);
            }

            set
            {
                SetValue(SampleTextProperty, value);
            }
        }

        public static readonly DependencyProperty InputProperty = DependencyProperty.Register(
            "Input",
            typeof(string),
            typeof(VehicleInsuranceInputControl),
            new PropertyMetadata(""));

        public string Input
        {
            get
            {
                return (string)GetValue(InputProperty);
            }

            set
            {
                SetValue(InputProperty, value);
            }
        }

        /// <summary>
        /// With no metadata the command defaults to null, so the search action does nothing until a
        /// command is bound.
        /// </summary>
        public static readonly DependencyProperty ClickoutCommandProperty = DependencyProperty.Register(
            "ClickoutCommand",
            typeof(ICommand),
            typeof(VehicleInsuranceInputControl));

        public ICommand ClickoutCommand
        {
            get
            {
                return (ICommand)GetValue(ClickoutCommandProperty);
            }

            set
            {
                SetValue(ClickoutCommandProperty, value);
            }
        }
        public VehicleInsuranceInputControl()
        {
            InitializeComponent();
        }
    }
}
