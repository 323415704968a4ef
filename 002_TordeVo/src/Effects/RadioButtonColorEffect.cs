/*
 * Attached BorderColor property that, when its value changes, replaces any RadioButtonColorEffect
 * on the view with a new one so the platform side applies the color again.
 */
using System.Collections.Generic;
using System.Linq;

namespace TordeVo.Effects
{
    public class RadioButtonColorEffect : RoutingEffect
    {
        public RadioButtonColorEffect() : base("TordeVo.RadioButtonColorEffect") { }
    }

    public static class RadioButtonColor
    {
        /// <summary>
        /// There is no default color, and the callback runs only when a set value differs from the
        /// current one.
        /// </summary>
        public static BindableProperty BorderColorProperty =
            BindableProperty.CreateAttached("BorderColor", typeof(Microsoft.Maui.Graphics.Color), typeof(EntryBorder), null, BindingMode.OneWay, null, OnBorderColorPropertyPropertyChanged);

        public static Microsoft.Maui.Graphics.Color GetBorderColor(BindableObject element)
        {
            return (Microsoft.Maui.Graphics.Color)element.GetValue(BorderColorProperty);
        }

        public static void SetBorderColor(BindableObject element, Microsoft.Maui.Graphics.Color value)
        {
            element.SetValue(BorderColorProperty, value);
        }

        private static void OnBorderColorPropertyPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            AttachEffect(bindable as View);
        }

        private static void AttachEffect(View element)
        {
            // Only the first matching effect is removed before a new one is added, which forces
            // the platform effect to attach again.
            var toRemove = element.Effects.FirstOrDefault(x => x is RadioButtonColorEffect);

            if (toRemove is RadioButtonColorEffect)
            {
                _ = element.Effects.Remove(toRemove);
            }

            element.Effects.Add(new RadioButtonColorEffect());
        }
    }
}
