// Stand-in for CommunityToolkit.Maui's behaviors that the app's XAML uses (only the members it sets). Like the
// toolkit's, they take the BindingContext of the element they are attached to. Taps are TapGestureRecognizers
// whose Command runs the behavior's command, so a host without a screen can tap them.
using System.Reflection;
using System.Text;
using System.Windows.Input;

namespace CommunityToolkit.Maui.Behaviors;

public abstract class BaseBehavior<TView> : Behavior<TView> where TView : VisualElement
{
    protected TView? View { get; private set; }

    protected override void OnAttachedTo(TView bindable)
    {
        base.OnAttachedTo(bindable);
        View = bindable;
        SetBinding(BindingContextProperty, new Binding(nameof(BindingContext), source: bindable));
    }

    protected override void OnDetachingFrom(TView bindable)
    {
        RemoveBinding(BindingContextProperty);
        View = null;
        base.OnDetachingFrom(bindable);
    }

    protected static void Run(ICommand? command, object? parameter)
    {
        if (command?.CanExecute(parameter) == true)
            command.Execute(parameter);
    }
}

public class TouchBehavior : BaseBehavior<VisualElement>
{
    public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(TouchBehavior));
    public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(TouchBehavior));
    /// <summary>
    /// LongPressCommand and LongPressDuration are only stored in this stub, so no long press ever
    /// runs a command and a tap runs only Command. The toolkit's TouchBehavior runs
    /// LongPressCommand once a touch has been held for LongPressDuration milliseconds.
    /// </summary>
    public static readonly BindableProperty LongPressCommandProperty = BindableProperty.Create(nameof(LongPressCommand), typeof(ICommand), typeof(TouchBehavior));
    public static readonly BindableProperty LongPressDurationProperty = BindableProperty.Create(nameof(LongPressDuration), typeof(int), typeof(TouchBehavior), 500);

    TapGestureRecognizer? _tap;

    public ICommand? Command { get => (ICommand?)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
    public object? CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
    public ICommand? LongPressCommand { get => (ICommand?)GetValue(LongPressCommandProperty); set => SetValue(LongPressCommandProperty, value); }
    public int LongPressDuration { get => (int)GetValue(LongPressDurationProperty); set => SetValue(LongPressDurationProperty, value); }

    protected override void OnAttachedTo(VisualElement bindable)
    {
        base.OnAttachedTo(bindable);
        if (bindable is View view)
            view.GestureRecognizers.Add(_tap = new TapGestureRecognizer { Command = new Command(() => Run(Command, CommandParameter)) });
    }

    protected override void OnDetachingFrom(VisualElement bindable)
    {
        if (bindable is View view && _tap is not null)
            view.GestureRecognizers.Remove(_tap);
        base.OnDetachingFrom(bindable);
    }
}

public class EventToCommandBehavior : BaseBehavior<VisualElement>
{
    public static readonly BindableProperty EventNameProperty = BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior));
    public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));
    public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(EventToCommandBehavior));

    EventInfo? _event;
    Delegate? _handler;

    public string? EventName { get => (string?)GetValue(EventNameProperty); set => SetValue(EventNameProperty, value); }
    public ICommand? Command { get => (ICommand?)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
    public object? CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }

    protected override void OnAttachedTo(VisualElement bindable)
    {
        base.OnAttachedTo(bindable);
        _event = bindable.GetType().GetRuntimeEvent(EventName ?? "")
                 ?? throw new ArgumentException($"{nameof(EventToCommandBehavior)}: no event '{EventName}' on {bindable.GetType().Name}");
        _handler = Delegate.CreateDelegate(_event.EventHandlerType!, this, GetType().GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance)!);
        _event.AddEventHandler(bindable, _handler);
    }

    protected override void OnDetachingFrom(VisualElement bindable)
    {
        _event?.RemoveEventHandler(bindable, _handler);
        base.OnDetachingFrom(bindable);
    }

    void OnEvent(object? sender, EventArgs e) => Run(Command, CommandParameter ?? e);
}

public class UserStoppedTypingBehavior : BaseBehavior<InputView>
{
    public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(UserStoppedTypingBehavior));
    public static readonly BindableProperty StoppedTypingTimeThresholdProperty = BindableProperty.Create(nameof(StoppedTypingTimeThreshold), typeof(int), typeof(UserStoppedTypingBehavior), 1000);
    public static readonly BindableProperty MinimumLengthThresholdProperty = BindableProperty.Create(nameof(MinimumLengthThreshold), typeof(int), typeof(UserStoppedTypingBehavior), 0);
    /// <summary>
    /// ShouldDismissKeyboardAutomatically is only stored in this stub, so the keyboard is never
    /// hidden. The toolkit's behavior dismisses the keyboard when the typing pause ends and this
    /// flag is true.
    /// </summary>
    public static readonly BindableProperty ShouldDismissKeyboardAutomaticallyProperty = BindableProperty.Create(nameof(ShouldDismissKeyboardAutomatically), typeof(bool), typeof(UserStoppedTypingBehavior), false);

    CancellationTokenSource? _typing;

    public ICommand? Command { get => (ICommand?)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
    public int StoppedTypingTimeThreshold { get => (int)GetValue(StoppedTypingTimeThresholdProperty); set => SetValue(StoppedTypingTimeThresholdProperty, value); }
    public int MinimumLengthThreshold { get => (int)GetValue(MinimumLengthThresholdProperty); set => SetValue(MinimumLengthThresholdProperty, value); }
    public bool ShouldDismissKeyboardAutomatically { get => (bool)GetValue(ShouldDismissKeyboardAutomaticallyProperty); set => SetValue(ShouldDismissKeyboardAutomaticallyProperty, value); }

    protected override void OnAttachedTo(InputView bindable)
    {
        base.OnAttachedTo(bindable);
        bindable.TextChanged += OnTextChanged;
    }

    protected override void OnDetachingFrom(InputView bindable)
    {
        bindable.TextChanged -= OnTextChanged;
        _typing?.Cancel();
        base.OnDetachingFrom(bindable);
    }

    async void OnTextChanged(object? sender, TextChangedEventArgs e)
    {
        _typing?.Cancel();
        var typing = _typing = new CancellationTokenSource();
        var dispatcher = Microsoft.Maui.Dispatching.Dispatcher.GetForCurrentThread();
        try { await Task.Delay(StoppedTypingTimeThreshold, typing.Token); }
        catch (TaskCanceledException) { return; }

        var text = e.NewTextValue ?? "";
        if (text.Length < MinimumLengthThreshold)
            return;
        void Fire() => Run(Command, text);
        if (dispatcher is not null) dispatcher.Dispatch(Fire); else Fire();
    }
}

public class MaskedBehavior : BaseBehavior<InputView>
{
    public static readonly BindableProperty MaskProperty = BindableProperty.Create(nameof(Mask), typeof(string), typeof(MaskedBehavior));
    public static readonly BindableProperty UnmaskedCharacterProperty = BindableProperty.Create(nameof(UnmaskedCharacter), typeof(char), typeof(MaskedBehavior), 'X');

    public string? Mask { get => (string?)GetValue(MaskProperty); set => SetValue(MaskProperty, value); }
    public char UnmaskedCharacter { get => (char)GetValue(UnmaskedCharacterProperty); set => SetValue(UnmaskedCharacterProperty, value); }

    protected override void OnAttachedTo(InputView bindable)
    {
        base.OnAttachedTo(bindable);
        bindable.TextChanged += OnTextChanged;
    }

    protected override void OnDetachingFrom(InputView bindable)
    {
        bindable.TextChanged -= OnTextChanged;
        base.OnDetachingFrom(bindable);
    }

    void OnTextChanged(object? sender, TextChangedEventArgs e)
    {
        var masked = ApplyMask(e.NewTextValue);
        if (View is not null && masked != e.NewTextValue)
            View.Text = masked;
    }

    string? ApplyMask(string? text)
    {
        if (string.IsNullOrEmpty(Mask) || string.IsNullOrEmpty(text))
            return text;
        var raw = text.Where(c => c == UnmaskedCharacter || !Mask.Contains(c)).ToArray();
        var result = new StringBuilder();
        var next = 0;
        foreach (var m in Mask)
        {
            if (next >= raw.Length)
                break;
            result.Append(m == UnmaskedCharacter ? raw[next++] : m);
        }
        return result.ToString();
    }
}
