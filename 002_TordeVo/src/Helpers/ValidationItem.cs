/*
 * Wraps a value with bindable error state for form validation. HasError and ErrorMessage raise
 * change notifications through SetProperty. Item is a plain property and raises none.
 */
using Prism.Mvvm;

namespace TordeVo.Helpers;

public class ValidationItem<T> : BindableBase
{
    public ValidationItem(T item) => Item = item;

    public T Item { get; set; }

    private bool _hasError;
    public bool HasError
    {
        get => _hasError;
        set => SetProperty(ref _hasError, value);
    }

    private string _errorMessage;
    public string ErrorMessage
    {
        get => _errorMessage;
        set => SetProperty(ref _errorMessage, value);
    }
}
