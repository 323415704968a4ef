/*
 * Watches an Entry's text, waits until typing pauses for 900 ms, then sorts the text into an
 * e-mail, CPF or phone key, rewrites CPF and phone digits into a masked form and reports the
 * result through the bindable IsPixKeyValid. Each keystroke cancels the previous wait through the
 * shared token source, so only the latest change reaches the checks. The _isFormatting flag keeps
 * the handler from reacting to its own rewrite of the text.
 */
using System.Text.RegularExpressions;
using System.Threading;

namespace TordeVo.Behaviors;

public class PixEntryBehavior : Behavior<Entry>
{
    private bool _isFormatting;
    private const int TypingDelay = 900;
    /// <summary>
    /// Replaced on every text change and cancelled on detach, so a pending wait ends without
    /// running the checks.
    /// </summary>
    private CancellationTokenSource? _cts;

    public static readonly BindableProperty IsPixKeyValidProperty =
        BindableProperty.Create(nameof(IsPixKeyValid), typeof(bool), typeof(PixEntryBehavior), false, BindingMode.OneWayToSource);

    public bool IsPixKeyValid
    {
        get => (bool)GetValue(IsPixKeyValidProperty);
        set => SetValue(IsPixKeyValidProperty, value);
    }

    protected override void OnAttachedTo(Entry bindable)
    {
        bindable.TextChanged += OnEntryTextChanged;
        base.OnAttachedTo(bindable);
    }

    protected override void OnDetachingFrom(Entry bindable)
    {
        bindable.TextChanged -= OnEntryTextChanged;
        _cts?.Cancel();
        base.OnDetachingFrom(bindable);
    }

    private async void OnEntryTextChanged(object sender, TextChangedEventArgs e)
    {
        if (_isFormatting)
            return;

        if (sender is not Entry entry || entry.Text == null)
            return;

        _cts?.Cancel();
        _cts = new CancellationTokenSource();

        var cancellationToken = _cts.Token;

        try
        {
            // A newer keystroke cancels this token, so the delay throws TaskCanceledException and
            // the older run ends in the catch.
            await Task.Delay(TypingDelay, cancellationToken);

            // Digits are read from the text as it stands after the wait, so "(11) 98765-4321"
            // yields 11 digits.
            var unformattedText = new string(entry.Text.Where(char.IsDigit).ToArray());

            // The e-mail check runs first on the raw text, so an accepted address is never
            // reformatted.
            if (IsValidEmail(entry.Text))
            {
                IsPixKeyValid = true;
                return;
            }

            // An 11-digit string that fails the checksum falls through to the phone branch below.
            if (unformattedText.Length == 11 && IsValidCPF(unformattedText))
            {
                _isFormatting = true;
                entry.Text = FormatCPF(unformattedText);
                IsPixKeyValid = true;
                return;
            }

            if (unformattedText.Length == 10 || unformattedText.Length == 11)
            {
                // IsValidPhone checks only the length, so any 10 or 11 digits reaching this point
                // are masked as a phone.
                if (IsValidPhone(unformattedText))
                {
                    _isFormatting = true;
                    entry.Text = FormatPhone(unformattedText);
                    IsPixKeyValid = true;
                    return;
                }
            }

            IsPixKeyValid = false;
        }
        catch (TaskCanceledException)
        {
            return;
        }
        finally
        {
            _isFormatting = false;
        }
    }

    private bool IsValidEmail(string email)
    {
        var regex = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        return regex.IsMatch(email);
    }

    /// <summary>
    /// Expects digits only, because int.Parse runs on each character; for the first nine digits
    /// 123456789 the weighted sums are 210 and 255, giving check digits 0 and 9.
    /// </summary>
    private bool IsValidCPF(string cpf)
    {
        if (cpf.Length != 11)
        {
            return false;
        }

        string tempCpf = cpf[..9];
        int sum = 0;
        for (int i = 0; i < 9; i++)
        {
            sum += int.Parse(tempCpf[i].ToString()) * (10 - i);
        }

        int result = sum % 11;
        // A remainder of 0 or 1 maps to digit 0; any other remainder r maps to 11 - r.
        if (result < 2)
        {
            result = 0;
        }
        else
        {
            result = 11 - result;
        }

        string digit = result.ToString();
        tempCpf += digit;
        sum = 0;
        for (int i = 0; i < 10; i++)
        {
            sum += int.Parse(tempCpf[i].ToString()) * (11 - i);
        }

        result = sum % 11;
        if (result < 2)
        {
            result = 0;
        }
        else
        {
            result = 11 - result;
        }

        digit += result.ToString();
        // Compares the two computed check digits with the last two characters of the input.
        return cpf.EndsWith(digit);
    }

    private bool IsValidPhone(string phone)
    {
        return phone.Length == 10 || phone.Length == 11;
    }

    private string FormatCPF(string cpf)
    {
        cpf = new string(cpf.Where(char.IsDigit).ToArray());
        // ToUInt64 drops a leading zero, and the 0 placeholders put it back: "01234567890" becomes
        // "012.345.678-90".
        return Convert.ToUInt64(cpf).ToString(@"000\.000\.000\-00");
    }

    private string FormatPhone(string phone)
    {
        phone = new string(phone.Where(char.IsDigit).ToArray());

        // Eleven digits give "(11) 98765-4321"; ten digits give "(11) 8765-4321".
        if (phone.Length == 11)
        {
            return Convert.ToUInt64(phone).ToString(@"\(00\) 00000\-0000");
        }
        else
        {
            return Convert.ToUInt64(phone).ToString(@"\(00\) 0000\-0000");
        }
    }
}
