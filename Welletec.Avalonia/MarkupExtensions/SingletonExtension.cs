using System.Collections.Concurrent;
using Avalonia.Markup.Xaml;

namespace Welletec.Avalonia.MarkupExtensions;

/// <summary>
/// {Singleton {x:Type T}}: one shared instance of T (made with its parameterless constructor) for every use.
/// </summary>
public class SingletonExtension : MarkupExtension
{
    private static readonly ConcurrentDictionary<Type, object> _Instances = new();

    public SingletonExtension()
    {
    }

    public SingletonExtension(Type type)
    {
        Type = type;
    }

    public Type Type { get; set; }

    public override object ProvideValue(IServiceProvider serviceProvider) =>
        _Instances.GetOrAdd(Type, type => Activator.CreateInstance(type, true));
}
