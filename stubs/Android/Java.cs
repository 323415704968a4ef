// Stand-in for the Java runtime types of Mono.Android, which this machine cannot have: only the members the app calls.
using System;
using System.Globalization;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public void Dispose() { }
    }

    public sealed class Class : Object
    {
        public Type Type { get; }
        Class(Type type) => Type = type;
        public static Class FromType(Type type) => new(type);
    }
}

namespace Java.Util
{
    public sealed class Locale : Java.Lang.Object
    {
        readonly string _tag;
        Locale(string tag) => _tag = tag;

        // The phone's locale: the culture the host process started with, unless the host sets another.
        public static Locale Default { get; set; } =
            ForLanguageTag(CultureInfo.CurrentUICulture.Name is { Length: > 0 } name ? name : "en-US");

        public static Locale ForLanguageTag(string tag) => new(tag);
        public string ToLanguageTag() => _tag;
    }
}
