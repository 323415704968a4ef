using DryIoc;
using TordeVo.AppConfig;
using TordeVo.Common.Extensions;
using TordeVo.Helpers;
using TordeVo.Interfaces;
using TordeVo.Models.GeneralApiModels;
using TordeVo.Services;

namespace TordeVo.Views.Common;

/// <summary>
/// The address form of the register, user address and game venue pages. A complete CEP typed in
/// fills street, district, city and state from the CEP look-up; the page's validator
/// (RegisterAddressPageViewModelValidator) checks the fields.
/// </summary>
public partial class AddressFormView : ContentView
{
    private string _zipCode, _street, _number, _complement, _district, _city, _state;
    private string _searchedZipCode;
    private double _latitude, _longitude;

    public AddressFormView()
    {
        InitializeComponent();
    }

    public string ZipCode
    {
        get => _zipCode;
        set
        {
            _zipCode = value;
            OnPropertyChanged();
            _ = SearchZipCodeAsync();
        }
    }

    public string Street { get => _street; set { _street = value; OnPropertyChanged(); } }
    public string Number { get => _number; set { _number = value; OnPropertyChanged(); } }
    public string Complement { get => _complement; set { _complement = value; OnPropertyChanged(); } }
    public string District { get => _district; set { _district = value; OnPropertyChanged(); } }
    public string City { get => _city; set { _city = value; OnPropertyChanged(); } }

    /// <summary>The state's code (UF), e.g. "SP".</summary>
    public string State { get => _state; set { _state = value; OnPropertyChanged(); } }

    public void SetFocusOnCep() => CepEntry.Focus();

    public void HideComplement() => ComplementView.IsVisible = false;

    /// <summary>
    /// Fills the form from an address; with searchZipCode false its CEP is not looked up, so the
    /// fields keep the address's own values.
    /// </summary>
    public void SetAddress(AddressModel address, bool searchZipCode)
    {
        if (!searchZipCode)
            _searchedZipCode = address.ZipCode?.OnlyNumbers();
        Street = address.StreetName;
        Number = address.StreetNumber;
        Complement = address.Complement;
        District = address.District;
        City = address.City;
        State = address.StateCode ?? address.State;
        (_latitude, _longitude) = (address.Latitude ?? 0, address.Longitude ?? 0);
        ZipCode = address.ZipCode;
    }

    public RegisterAddress GetAddress() => new()
    {
        ZipCode = ZipCode?.Trim(),
        Street = Street?.Trim(),
        Number = Number?.Trim(),
        Complement = Complement?.Trim(),
        District = District?.Trim(),
        City = City?.Trim(),
        StateCode = State?.Trim().ToUpperInvariant(),
        Latitude = _latitude,
        Longitude = _longitude
    };

    /// <summary>
    /// A Brazilian CEP is looked up once it is complete; an unknown one is reported with the
    /// look-up's message.
    /// </summary>
    private async Task SearchZipCodeAsync()
    {
        var digits = ZipCode?.OnlyNumbers();
        if (LocaleHelper.IsArgentinian || !ZipCode.IsValidZipCode() || digits == _searchedZipCode)
            return;

        _searchedZipCode = digits;
        var search = await PrisaviaSettings.Instances.Container.Resolve<ICepSearch>().Search(ZipCode);
        if (!search.IsSuccess)
        {
            await AppDialogService.ShowErrorAsync(search.Message);
            return;
        }

        var address = search.Result;
        Street = address.Street;
        District = address.District;
        City = address.City;
        State = address.StateCode;
        ZipCode = address.ZipCode;
        NumberEntry.Focus();
    }
}
