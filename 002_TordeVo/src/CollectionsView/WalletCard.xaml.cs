/*
 * WalletCard is a card view built on Border, whose appearance and taps are set entirely through
 * bindable properties declared here and consumed by the paired XAML markup. Each property is
 * registered once as a static BindableProperty and exposed through a CLR wrapper that only reads
 * or writes the property store. The constructor loads the markup, which binds its elements to
 * these properties. Nothing else in the class holds state, so every value lives in the bindable
 * store and can come from a binding, a style or a direct assignment.
 */
namespace TordeVo.CollectionsView
{
    public partial class WalletCard : Border
    {
        /// <summary>
        /// IconItem is registered without a default value, so it starts as null, while the other
        /// text properties start as an empty string. Each registration uses nameof so the
        /// registered name always matches its wrapper property.
        /// </summary>
        public static readonly BindableProperty IconItemProperty = BindableProperty.Create(nameof(IconItem), typeof(string), typeof(WalletCard));
        /// <summary>
        /// The default circle color is parsed from a hex string by Color.FromArgb. It is created
        /// once when the type initializes and is returned to every card that never sets this
        /// property.
        /// </summary>
        public static readonly BindableProperty IconCircleColorProperty = BindableProperty.Create(nameof(IconCircleColor), typeof(Color), typeof(WalletCard), Color.FromArgb("#24EA37"));
        public static readonly BindableProperty TitleItemProperty = BindableProperty.Create(nameof(TitleItem), typeof(string), typeof(WalletCard), "");
        public static readonly BindableProperty TextItemProperty = BindableProperty.Create(nameof(TextItem), typeof(string), typeof(WalletCard), "");
        /// <summary>
        /// Three visibility flags start true: TextAndMoneyVisible, BorderVisible and
        /// TextItemVisible. FirstButtonVisible, SecondButtonVisible, CashBackHelpVisible and
        /// LinkVisible start false, so a card shows no buttons, help or link unless a caller turns
        /// them on.
        /// </summary>
        public static readonly BindableProperty TextAndMoneyVisibleProperty = BindableProperty.Create(nameof(TextAndMoneyVisible), typeof(bool), typeof(WalletCard), true);
        public static readonly BindableProperty FirstButtonVisibleProperty = BindableProperty.Create(nameof(FirstButtonVisible), typeof(bool), typeof(WalletCard), false);
        public static readonly BindableProperty SecondButtonVisibleProperty = BindableProperty.Create(nameof(SecondButtonVisible), typeof(bool), typeof(WalletCard), false);
        public static readonly BindableProperty FirstButtonTextProperty = BindableProperty.Create(nameof(FirstButtonText), typeof(string), typeof(WalletCard), "");
        public static readonly BindableProperty SecondButtonTextProperty = BindableProperty.Create(nameof(SecondButtonText), typeof(string), typeof(WalletCard), "");
        /// <summary>
        /// Amount is a nullable decimal with no default, so it starts as null. The wrapper casts to
        /// decimal? rather than decimal, which lets a null value pass through instead of throwing
        /// on unboxing.
        /// </summary>
        public static readonly BindableProperty AmountProperty = BindableProperty.Create(nameof(Amount), typeof(decimal?), typeof(WalletCard));
        /// <summary>
        /// The command parameters are typed object with no default, so each starts as null and can
        /// hold any value a binding supplies.
        /// </summary>
        public static readonly BindableProperty FirstButtonCommandParameterProperty = BindableProperty.Create(nameof(FirstButtonCommandParameter), typeof(object), typeof(WalletCard));
        public static readonly BindableProperty SecondButtonCommandParameterProperty = BindableProperty.Create(nameof(SecondButtonCommandParameter), typeof(object), typeof(WalletCard));
        /// <summary>
        /// This is the parameter the whole card sends to ExecuteCommand when tapped. The help icon
        /// and the shop link send the fixed parameters "CashbackHelp" and "Velvobex" to the same
        /// command, so this value should not equal either of them.
        /// </summary>
        public static readonly BindableProperty BorderCommandParameterProperty = BindableProperty.Create(nameof(BorderCommandParameter), typeof(object), typeof(WalletCard));
        public static readonly BindableProperty BorderVisibleProperty = BindableProperty.Create(nameof(BorderVisible), typeof(bool), typeof(WalletCard), true);
        public static readonly BindableProperty CashBackHelpVisibleProperty = BindableProperty.Create(nameof(CashBackHelpVisible), typeof(bool), typeof(WalletCard), false);
        public static readonly BindableProperty LinkTextProperty = BindableProperty.Create(nameof(LinkText), typeof(string), typeof(WalletCard));
        public static readonly BindableProperty LinkVisibleProperty = BindableProperty.Create(nameof(LinkVisible), typeof(bool), typeof(WalletCard), false);
        public static readonly BindableProperty TextItemVisibleProperty = BindableProperty.Create(nameof(TextItemVisible), typeof(bool), typeof(WalletCard), true);

        /// <summary>
        /// Wrappers must only call GetValue and SetValue. Bindings, styles and XAML set values
        /// through the BindableProperty directly without calling these setters, so any logic added
        /// to a setter would be skipped in those cases.
        /// </summary>
        public string IconItem
        {
            get => (string)GetValue(IconItemProperty);
            set => SetValue(IconItemProperty, value);
        }

        public Color IconCircleColor
        {
            get => (Color)GetValue(IconCircleColorProperty);
            set => SetValue(IconCircleColorProperty, value);
        }

        public string TitleItem
        {
            get => (string)GetValue(TitleItemProperty);
            set => SetValue(TitleItemProperty, value);
        }

        public string TextItem
        {
            get => (string)GetValue(TextItemProperty);
            set => SetValue(TextItemProperty, value);
        }

        public bool TextAndMoneyVisible
        {
            get => (bool)GetValue(TextAndMoneyVisibleProperty);
            set => SetValue(TextAndMoneyVisibleProperty, value);
        }

        public bool FirstButtonVisible
        {
            get => (bool)GetValue(FirstButtonVisibleProperty);
            set => SetValue(FirstButtonVisibleProperty, value);
        }

        public bool SecondButtonVisible
        {
            get => (bool)GetValue(SecondButtonVisibleProperty);
            set => SetValue(SecondButtonVisibleProperty, value);
        }

        public string FirstButtonText
        {
            get => (string)GetValue(FirstButtonTextProperty);
            set => SetValue(FirstButtonTextProperty, value);
        }

        public string SecondButtonText
        {
            get => (string)GetValue(SecondButtonTextProperty);
            set => SetValue(SecondButtonTextProperty, value);
        }

        public decimal? Amount
        {
            get => (decimal?)GetValue(AmountProperty);
            set => SetValue(AmountProperty, value);
        }

        public object FirstButtonCommandParameter
        {
            get => GetValue(FirstButtonCommandParameterProperty);
            set => SetValue(FirstButtonCommandParameterProperty, value);
        }

        public object SecondButtonCommandParameter
        {
            get => GetValue(SecondButtonCommandParameterProperty);
            set => SetValue(SecondButtonCommandParameterProperty, value);
        }

        public object BorderCommandParameter
        {
            get => GetValue(BorderCommandParameterProperty);
            set => SetValue(BorderCommandParameterProperty, value);
        }

        public bool BorderVisible
        {
            get => (bool)GetValue(BorderVisibleProperty);
            set => SetValue(BorderVisibleProperty, value);
        }

        public bool CashBackHelpVisible
        {
            get => (bool)GetValue(CashBackHelpVisibleProperty);
            set => SetValue(CashBackHelpVisibleProperty, value);
        }

        /// <summary>
        /// LinkText, like IconItem, has no default and starts as null rather than an empty string.
        /// </summary>
        public string LinkText
        {
            get => (string)GetValue(LinkTextProperty);
            set => SetValue(LinkTextProperty, value);
        }

        public bool LinkVisible
        {
            get => (bool)GetValue(LinkVisibleProperty);
            set => SetValue(LinkVisibleProperty, value);
        }

        public bool TextItemVisible
        {
            get => (bool)GetValue(TextItemVisibleProperty);
            set => SetValue(TextItemVisibleProperty, value);
        }

        /// <summary>
        /// InitializeComponent must run first in the constructor, because it builds the visual tree
        /// declared in the XAML. Child elements and their bindings to these properties do not exist
        /// until it has returned.
        /// </summary>
        public WalletCard()
        {
            InitializeComponent();
        }
    }
}
