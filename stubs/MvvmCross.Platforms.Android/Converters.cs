// Replacement for MvvmCross's value converters, binding extensions and weak subscriptions (not served here): converters found by name, IEnumerable helpers, weak event subscriptions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Input;

namespace MvvmCross.Converters
{
    public interface IMvxValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    /// <summary>
    /// Untyped converter; both directions return the value unchanged unless overridden.
    /// </summary>
    public abstract class MvxValueConverter : IMvxValueConverter
    {
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }

    /// <summary>
    /// Typed converter. A value that is not a TFrom (null for a value type included) is converted
    /// as default(TFrom), as MvvmCross does.
    /// </summary>
    public abstract class MvxValueConverter<TFrom, TTo> : IMvxValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value is TFrom from ? from : default(TFrom), targetType, parameter, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ConvertBack(value is TTo to ? to : default(TTo), targetType, parameter, culture);
        }

        protected virtual TTo Convert(TFrom value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        protected virtual TFrom ConvertBack(TTo value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// MvvmCross's built-in "CommandParameter" converter: the bound command, run with the binding's
    /// ConverterParameter.
    /// </summary>
    public class MvxCommandParameterValueConverter : MvxValueConverter<ICommand, ICommand>
    {
        protected override ICommand Convert(ICommand value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null ? null : new ParameterCommand(value, parameter);
        }

        private sealed class ParameterCommand : ICommand
        {
            private readonly ICommand _command;
            private readonly object _parameter;

            public ParameterCommand(ICommand command, object parameter)
            {
                _command = command;
                _parameter = parameter;
            }

            public event EventHandler CanExecuteChanged
            {
                add => _command.CanExecuteChanged += value;
                remove => _command.CanExecuteChanged -= value;
            }

            public bool CanExecute(object parameter) => _command.CanExecute(_parameter);

            public void Execute(object parameter) => _command.Execute(_parameter);
        }
    }

    public interface IMvxValueConverterRegistry
    {
        void AddOrOverwrite(string name, IMvxValueConverter converter);
    }

    public interface IMvxValueConverterLookup
    {
        /// <summary>
        /// The converter registered under the name, or null.
        /// </summary>
        IMvxValueConverter Find(string name);
    }

    /// <summary>
    /// Converters by name. <see cref="Fill"/> registers every creatable converter class of an
    /// assembly under its class name less the "ValueConverter" or "Converter" suffix
    /// (BoolToVisibilityConverter as "BoolToVisibility").
    /// </summary>
    public class MvxValueConverterRegistry : IMvxValueConverterRegistry, IMvxValueConverterLookup
    {
        private readonly object _lock = new object();
        private readonly Dictionary<string, IMvxValueConverter> _converters = new Dictionary<string, IMvxValueConverter>();

        public void AddOrOverwrite(string name, IMvxValueConverter converter)
        {
            lock (_lock)
            {
                _converters[name] = converter;
            }
        }

        public IMvxValueConverter Find(string name)
        {
            lock (_lock)
            {
                return name != null && _converters.TryGetValue(name, out var converter) ? converter : null;
            }
        }

        public static void Fill(IMvxValueConverterRegistry registry, Assembly assembly)
        {
            foreach (var type in MvvmCross.IoC.MvxTypeExtensions.CreatableTypes(assembly))
            {
                if (!typeof(IMvxValueConverter).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null)
                    continue;

                registry.AddOrOverwrite(NameOf(type), (IMvxValueConverter)Activator.CreateInstance(type));
            }
        }

        public static string NameOf(Type converterType)
        {
            var name = converterType.Name;
            foreach (var suffix in new[] { "ValueConverter", "Converter" })
            {
                if (name.EndsWith(suffix, StringComparison.Ordinal) && name.Length > suffix.Length)
                    return name.Substring(0, name.Length - suffix.Length);
            }

            return name;
        }
    }
}

namespace MvvmCross.Binding.Extensions
{
    public static class MvxEnumerableExtensions
    {
        public static int Count(this IEnumerable enumerable)
        {
            if (enumerable is ICollection collection)
                return collection.Count;

            var count = 0;
            foreach (var unused in enumerable)
                count++;
            return count;
        }

        /// <summary>
        /// The item at the position, or null past the end.
        /// </summary>
        public static object ElementAt(this IEnumerable enumerable, int position)
        {
            if (enumerable is IList list)
                return position >= 0 && position < list.Count ? list[position] : null;

            return enumerable.Cast<object>().ElementAtOrDefault(position);
        }
    }
}

namespace MvvmCross.Binding.Attributes
{
    /// <summary>
    /// A bound property so marked is set to null when its bindings are cleared.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class MvxSetToNullAfterBindingAttribute : Attribute
    {
    }
}

namespace MvvmCross.WeakSubscription
{
    /// <summary>
    /// An event subscription that does not keep the handler's target alive: the source holds only
    /// a weak reference to it, and the subscription removes itself once the target is collected.
    /// Disposing it removes it at once.
    /// </summary>
    public sealed class MvxWeakEventSubscription<TEventArgs> : IDisposable
    {
        private readonly WeakReference _target;
        private readonly MethodInfo _method;
        private readonly Delegate _staticHandler;
        private Action<EventHandler<TEventArgs>> _remove;
        private readonly EventHandler<TEventArgs> _relay;

        internal MvxWeakEventSubscription(EventHandler<TEventArgs> handler, Action<EventHandler<TEventArgs>> add, Action<EventHandler<TEventArgs>> remove)
        {
            if (handler.Target == null)
                _staticHandler = handler;
            else
                _target = new WeakReference(handler.Target);
            _method = handler.Method;
            _remove = remove;
            _relay = OnEvent;
            add(_relay);
        }

        private void OnEvent(object sender, TEventArgs e)
        {
            if (_staticHandler != null)
            {
                ((EventHandler<TEventArgs>)_staticHandler)(sender, e);
                return;
            }

            var target = _target.Target;
            if (target == null)
            {
                Dispose();
                return;
            }

            _method.Invoke(target, new[] { sender, (object)e });
        }

        public void Dispose()
        {
            _remove?.Invoke(_relay);
            _remove = null;
        }
    }

    public static class MvxWeakSubscriptionExtensions
    {
        public static MvxWeakEventSubscription<NotifyCollectionChangedEventArgs> WeakSubscribe(this INotifyCollectionChanged source, EventHandler<NotifyCollectionChangedEventArgs> eventHandler)
        {
            NotifyCollectionChangedEventHandler wrapped = null;
            return new MvxWeakEventSubscription<NotifyCollectionChangedEventArgs>(eventHandler,
                relay => { wrapped = (s, e) => relay(s, e); source.CollectionChanged += wrapped; },
                relay => source.CollectionChanged -= wrapped);
        }

        public static MvxWeakEventSubscription<PropertyChangedEventArgs> WeakSubscribe(this INotifyPropertyChanged source, EventHandler<PropertyChangedEventArgs> eventHandler)
        {
            PropertyChangedEventHandler wrapped = null;
            return new MvxWeakEventSubscription<PropertyChangedEventArgs>(eventHandler,
                relay => { wrapped = (s, e) => relay(s, e); source.PropertyChanged += wrapped; },
                relay => source.PropertyChanged -= wrapped);
        }

        public static MvxWeakEventSubscription<EventArgs> WeakSubscribe(this ICommand source, EventHandler<EventArgs> eventHandler)
        {
            EventHandler wrapped = null;
            return new MvxWeakEventSubscription<EventArgs>(eventHandler,
                relay => { wrapped = (s, e) => relay(s, e); source.CanExecuteChanged += wrapped; },
                relay => source.CanExecuteChanged -= wrapped);
        }
    }
}
