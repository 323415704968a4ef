/*
 * Helpers on MAUI elements that send work to the UI thread, search the visual tree and move focus.
 * To focus by binding, GetPropertyName turns a lambda such as () => vm.Email into "Email".
 * FindElementByPropertyBinding then walks the descendants of a type and reads each one's binding
 * path through reflection on the non-public GetContext method and the context's Bindings field. It
 * compares that path with the name and returns the first match, which is then focused; errors on
 * this path are tracked and give false.
 */
using System.Linq.Expressions;
using System.Reflection;
using DryIoc;
using TordeVo.Services;

namespace TordeVo.Extensions;

public static class ElementExtensions
{
    /// <summary>
    /// Runs the action inline when already on the dispatcher's thread; otherwise it queues the
    /// action and returns before the action has run.
    /// </summary>
    public static void RunOnDispatcherIfNeeded(this Element element, Action action)
    {
        if (element.Dispatcher.IsDispatchRequired)
        {
            element.Dispatcher.Dispatch(action);
        }
        else
        {
            action();
        }
    }

    /// <summary>
    /// The returned task completes after the action runs; in the inline case an exception from the
    /// action is thrown straight from this call.
    /// </summary>
    public static Task RunOnDispatcherIfNeededAsync(this Element element, Action action)
    {
        if (element.Dispatcher.IsDispatchRequired)
        {
            return element.Dispatcher.DispatchAsync(action);
        }

        action();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Null when the runtime has no such method, in which case GetBindingPropertyName always
    /// returns an empty string.
    /// </summary>
    static readonly MethodInfo? BindablePropertyGetContextMethodInfo =
        typeof(BindableObject).GetMethod("GetContext", BindingFlags.Instance | BindingFlags.NonPublic);

    public static IEnumerable<T> GetElementsOfType<T>(
        this Element parent)
    {
        // Lazy: nothing is walked until the result is enumerated, and matches come in the order
        // the descendants are returned.
        foreach (var view in ((IVisualTreeElement)parent).GetVisualTreeDescendants())
        {
            if (view is T tView)
            {
                yield return tView;
            }
        }
    }

    /// <summary>
    /// Gives default(T), null for reference types, when no descendant matches.
    /// </summary>
    public static T GetElementOfType<T>(this Element parent) => parent.GetElementsOfType<T>().FirstOrDefault();

    public static bool SetFocusOnElement(this Element parent, string elementName)
    {
        if (parent.FindByName<VisualElement>(elementName) is { } element)
        {
            // An element that already has focus counts as success without calling Focus again.
            return element.IsFocused || element.Focus();
        }

        AppDialogService.Debug($"Element {elementName} not found 😥");
        return false;
    }

    public static bool SetFocusOnEntry(this Element parent, Expression<Func<object>> propertyExpression)
    {
        // Finds the first Entry whose Text binding path equals the property named in the lambda.
        return parent.SetFocusOnElement<Entry>(propertyExpression, Entry.TextProperty);
    }

    public static bool SetFocusOnElement<T>(this Element parent, Expression<Func<object>> propertyExpression,
        BindableProperty bindableProperty) where T : VisualElement
    {
        try
        {
            // A lambda that does not end in a property throws an InvalidCastException here; the
            // catch below tracks it and the method returns false.
            var propertyName = GetPropertyName(propertyExpression);
            var element = parent.FindElementByPropertyBinding<T>(propertyName, bindableProperty);
            if (element != null)
            {
                return element.IsFocused || element.Focus();
            }
        }
        catch (Exception e)
        {
            AnalyticsService.Instance.TrackException(e);
        }

        return false;
    }

    public static string GetPropertyName(Expression<Func<object>> property)
    {
        // For a value-type property such as () => vm.Age, the lambda body is a Convert node that
        // boxes to object, so the member access sits in its Operand; reference-type properties
        // arrive as a plain MemberExpression.
        var lambda = (LambdaExpression)property;
        MemberExpression memberExpression;
        if (lambda.Body is UnaryExpression unaryExpression)
        {
            memberExpression = (MemberExpression)unaryExpression.Operand;
        }
        else
        {
            memberExpression = (MemberExpression)lambda.Body;
        }

        return ((PropertyInfo)memberExpression.Member).Name;
    }

    public static T? FindElementByPropertyBinding<T>(this Element parent, string propertyName,
        BindableProperty bindableProperty) where T : VisualElement
    {
        foreach (var element in parent.GetElementsOfType<T>())
        {
            // For a MultiBinding this is its StringFormat and not a path, so only a matching
            // format string would match.
            var vm = element.GetBindingPropertyName(bindableProperty);
            if (vm == propertyName)
            {
                return element;
            }
        }

        return null;
    }

    public static string GetBindingPropertyName(this BindableObject bindableObject, BindableProperty bindableProperty)
    {
        // Null when the property has no context on this object, meaning it was never set or bound.
        var context = BindablePropertyGetContextMethodInfo?.Invoke(bindableObject, [bindableProperty]);
        if (context != null)
        {
            var bindingsField = context.GetType().GetField("Bindings");
            if (bindingsField != null)
            {
                var bindings = bindingsField.GetValue(context);
                if (bindings != null)
                {
                    // The binding in force: MAUI keeps the bindings in a list by specificity.
                    var getValue =
                        ReflectionTools.GetMethodOrNull(bindings.GetType(), "GetValue", []);
                    if (getValue != null)
                    {
                        var binding = getValue.Invoke(bindings, []);
                        if (binding is Binding b)
                        {
                            return b.Path;
                        }

                        if (binding is MultiBinding multi)
                        {
                            return multi.StringFormat;
                        }
                    }
                }
            }
        }

        // Empty when any reflected step is missing or the binding is of another kind, so no
        // non-empty property name can match.
        return "";
    }
}
