// Replacement for MvvmCross's data binding (not served here): binding contexts, the MvxBind syntax, bindings kept up to date on INotifyPropertyChanged, fluent binding sets and the registry of custom binding targets.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Windows.Input;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.Attributes;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Converters;
using MvvmCross.Logging;

namespace MvvmCross.Binding
{
    public enum MvxBindingMode
    {
        Default,
        TwoWay,
        OneWay,
        OneTime,
        OneWayToSource
    }

    /// <summary>
    /// One binding: a target property of a view (or any object), a source path below the data
    /// context, an optional converter with its parameter, and a mode.
    /// </summary>
    public class MvxBindingDescription
    {
        public string TargetName { get; set; }

        public string SourcePath { get; set; }

        public IMvxValueConverter Converter { get; set; }

        public object ConverterParameter { get; set; }

        public MvxBindingMode Mode { get; set; }

        /// <summary>
        /// Parses the MvxBind attribute text in MvvmCross's Swiss syntax:
        /// "Text Name; Click SaveCommand; Visibility IsBusy, Converter=BoolToVisibility, ConverterParameter=true, Mode=OneWay".
        /// Each ';'-separated part is a target name, an optional source path (dotted, "." or
        /// nothing for the data context itself) and ','-separated Key=Value options. Converters
        /// are looked up by name; a ConverterParameter in quotes is a string, true/false a bool,
        /// a number an int or double, anything else the text itself.
        /// </summary>
        public static List<MvxBindingDescription> Parse(string text)
        {
            var descriptions = new List<MvxBindingDescription>();
            foreach (var part in Split(text, ';'))
            {
                var trimmed = part.Trim();
                if (trimmed.Length == 0)
                    continue;

                var space = trimmed.IndexOfAny(new[] { ' ', '\t', '\r', '\n' });
                var description = new MvxBindingDescription
                {
                    TargetName = space < 0 ? trimmed : trimmed.Substring(0, space),
                    SourcePath = string.Empty
                };
                var rest = space < 0 ? string.Empty : trimmed.Substring(space + 1);
                var first = true;
                foreach (var piece in Split(rest, ','))
                {
                    var option = piece.Trim();
                    var equals = option.IndexOf('=');
                    if (first && equals < 0)
                    {
                        description.SourcePath = option;
                        first = false;
                        continue;
                    }

                    first = false;
                    if (equals < 0)
                        continue;

                    var key = option.Substring(0, equals).Trim();
                    var value = option.Substring(equals + 1).Trim();
                    switch (key)
                    {
                        case "Path":
                            description.SourcePath = value;
                            break;
                        case "Converter":
                            description.Converter = FindConverter(value);
                            break;
                        case "ConverterParameter":
                            description.ConverterParameter = ParseLiteral(value);
                            break;
                        case "Mode":
                            description.Mode = (MvxBindingMode)Enum.Parse(typeof(MvxBindingMode), value);
                            break;
                    }
                }

                descriptions.Add(description);
            }

            return descriptions;
        }

        public static IMvxValueConverter FindConverter(string name)
        {
            var converter = Mvx.CanResolve<IMvxValueConverterLookup>() ? Mvx.Resolve<IMvxValueConverterLookup>().Find(name) : null;
            if (converter == null)
                MvxBindingLog.Trace($"Binding: no value converter named {name}");
            return converter;
        }

        private static object ParseLiteral(string value)
        {
            if (value.Length >= 2 && (value[0] == '\'' || value[0] == '"') && value[value.Length - 1] == value[0])
                return value.Substring(1, value.Length - 2);
            if (bool.TryParse(value, out var boolean))
                return boolean;
            if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var integer))
                return integer;
            if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
                return number;
            return value;
        }

        /// <summary>
        /// Splits on the separator outside quotes.
        /// </summary>
        private static IEnumerable<string> Split(string text, char separator)
        {
            var current = new StringBuilder();
            char quote = '\0';
            foreach (var c in text ?? string.Empty)
            {
                if (quote != '\0')
                {
                    if (c == quote)
                        quote = '\0';
                }
                else if (c == '\'' || c == '"')
                {
                    quote = c;
                }
                else if (c == separator)
                {
                    yield return current.ToString();
                    current.Clear();
                    continue;
                }

                current.Append(c);
            }

            yield return current.ToString();
        }
    }

    /// <summary>
    /// MvvmCross raises property and collection changes on the UI thread: a change raised on another
    /// thread reaches the views through the app's main loop.
    /// </summary>
    internal static class MvxUiThread
    {
        public static void Run(Action action)
        {
            var main = global::Android.App.Application.SynchronizationContext;
            if (System.Threading.SynchronizationContext.Current == main)
                action();
            else
                main.Post(_ => action(), null);
        }
    }

    internal static class MvxBindingLog
    {
        public static void Trace(string message)
        {
            if (Mvx.CanResolve<IMvxLog>())
                Mvx.Resolve<IMvxLog>().Trace(message);
        }
    }

    /// <summary>
    /// Keeps a target property equal to a source path of the data context. The source side
    /// follows INotifyPropertyChanged at every step of the path. Special targets: "Click" runs the
    /// bound command on the view's Click and keeps the view enabled as the command's CanExecute;
    /// "Visible"/"Hidden" set a view's Visibility from a bool; a name registered in the setup's
    /// IMvxTargetBindingFactoryRegistry for the view's type gets that custom binding. Other
    /// targets are set as a property of that name, or with a one-argument Set{Name} method
    /// (TextColor, BackgroundColor). The text of an EditText and Checked of a CompoundButton are
    /// two-way unless the mode says otherwise: their changes are written back to the source
    /// (through ConvertBack when a converter is given).
    /// </summary>
    public sealed class MvxTargetBinding : IDisposable
    {
        private readonly object _target;
        private readonly MvxBindingDescription _description;
        private readonly List<Action> _sourceUnsubscribes = new List<Action>();
        private readonly IMvxTargetBinding _custom;
        private Action _targetUnsubscribe;
        private ICommand _command;
        private EventHandler _canExecuteChanged;
        private object _dataContext;
        private bool _updatingTarget;
        private bool _updatingSource;
        private bool _disposed;

        public MvxTargetBinding(object target, MvxBindingDescription description)
        {
            _target = target;
            _description = description;
            if (string.IsNullOrEmpty(description.TargetName))
                description.TargetName = DefaultTargetName(target);

            _custom = Mvx.CanResolve<IMvxTargetBindingFactoryRegistry>()
                ? Mvx.Resolve<IMvxTargetBindingFactoryRegistry>().CreateBinding(target, description.TargetName)
                : null;
            SubscribeTarget();
        }

        public object Target => _target;

        public MvxBindingDescription Description => _description;

        /// <summary>
        /// Sets the source object, resubscribes the path and pushes the current value to the target.
        /// </summary>
        public object DataContext
        {
            get => _dataContext;
            set
            {
                _dataContext = value;
                SubscribeSource();
                if (_description.Mode != MvxBindingMode.OneWayToSource)
                    UpdateTarget();
            }
        }

        /// <summary>
        /// The property a binding without For(...) targets: Click for a button, Checked for a
        /// compound button, Text for a text view, ItemsSource for a list that has one.
        /// </summary>
        public static string DefaultTargetName(object target)
        {
            switch (target)
            {
                case CompoundButton _:
                    return "Checked";
                case Button _:
                    return "Click";
                case TextView _:
                    return "Text";
            }

            return FindProperty(target.GetType(), "ItemsSource") != null ? "ItemsSource" : "Text";
        }

        private bool IsTwoWay
        {
            get
            {
                if (_description.Mode == MvxBindingMode.TwoWay || _description.Mode == MvxBindingMode.OneWayToSource)
                    return true;
                if (_description.Mode != MvxBindingMode.Default)
                    return false;
                return (_target is EditText && _description.TargetName == "Text")
                    || (_target is CompoundButton && _description.TargetName == "Checked");
            }
        }

        private void SubscribeTarget()
        {
            if (_description.TargetName == "Click" && _target is View clickable)
            {
                EventHandler handler = (s, e) =>
                {
                    var command = _command;
                    if (command != null && command.CanExecute(null))
                        command.Execute(null);
                };
                clickable.Click += handler;
                _targetUnsubscribe = () => clickable.Click -= handler;
                return;
            }

            if (!IsTwoWay)
                return;

            // The handlers stay attached; a disposed binding ignores them.
            if (_target is EditText editText && _description.TargetName == "Text")
            {
                editText.AfterTextChanged += (s, e) => UpdateSource(editText.Text);
            }
            else if (_target is CompoundButton compound && _description.TargetName == "Checked")
            {
                compound.CheckedChange += (s, e) => UpdateSource(compound.Checked);
            }
        }

        private string[] PathParts =>
            string.IsNullOrWhiteSpace(_description.SourcePath) || _description.SourcePath.Trim() == "."
                ? new string[0]
                : _description.SourcePath.Split('.').Select(p => p.Trim()).ToArray();

        private void UnsubscribeSource()
        {
            foreach (var unsubscribe in _sourceUnsubscribes)
                unsubscribe();
            _sourceUnsubscribes.Clear();
        }

        /// <summary>
        /// Listens to every object along the path for a change of the next step's property.
        /// </summary>
        private void SubscribeSource()
        {
            UnsubscribeSource();
            if (_disposed || _description.Mode == MvxBindingMode.OneTime)
                return;

            var current = _dataContext;
            foreach (var part in PathParts)
            {
                if (current == null)
                    break;

                if (current is INotifyPropertyChanged notifying)
                {
                    var name = part;
                    PropertyChangedEventHandler handler = (s, e) =>
                    {
                        if (_updatingSource || !(string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name))
                            return;
                        MvxUiThread.Run(() =>
                        {
                            SubscribeSource();
                            if (_description.Mode != MvxBindingMode.OneWayToSource)
                                UpdateTarget();
                        });
                    };
                    notifying.PropertyChanged += handler;
                    _sourceUnsubscribes.Add(() => notifying.PropertyChanged -= handler);
                }

                var property = FindProperty(current.GetType(), part);
                current = property?.GetValue(current);
            }

            // A converted collection (e.g. to a visibility) is converted again at each change of its items.
            if (current is INotifyCollectionChanged collection && _description.Converter != null)
            {
                NotifyCollectionChangedEventHandler handler = (s, e) => MvxUiThread.Run(UpdateTarget);
                collection.CollectionChanged += handler;
                _sourceUnsubscribes.Add(() => collection.CollectionChanged -= handler);
            }
        }

        private bool TryReadSource(out object value)
        {
            value = _dataContext;
            foreach (var part in PathParts)
            {
                if (value == null)
                    return false;

                var property = FindProperty(value.GetType(), part);
                if (property == null)
                {
                    MvxBindingLog.Trace($"Binding: no source property {part} on {value.GetType().Name}");
                    return false;
                }

                value = property.GetValue(value);
            }

            return true;
        }

        public void UpdateTarget()
        {
            if (_disposed || _updatingSource)
                return;

            if (!TryReadSource(out var value))
                value = null;

            _updatingTarget = true;
            try
            {
                SetTarget(value);
            }
            catch (Exception e)
            {
                MvxBindingLog.Trace($"Binding: cannot set {_description.TargetName} of {_target.GetType().Name}: {e.Message}");
            }
            finally
            {
                _updatingTarget = false;
            }
        }

        private object Convert(object value, Type targetType)
        {
            return _description.Converter == null
                ? value
                : _description.Converter.Convert(value, targetType, _description.ConverterParameter, CultureInfo.CurrentUICulture);
        }

        private void SetTarget(object value)
        {
            if (_custom != null)
            {
                _custom.SetValue(Coerce(Convert(value, _custom.TargetValueType), _custom.TargetValueType));
                return;
            }

            var name = _description.TargetName;
            if (name == "Click" && _target is View clickView)
            {
                SetCommand(Convert(value, typeof(ICommand)) as ICommand, clickView);
                return;
            }

            if ((name == "Visible" || name == "Hidden") && _target is View visibilityView)
            {
                var converted = Convert(value, typeof(bool));
                var flag = converted is bool b && b;
                visibilityView.Visibility = (name == "Visible") == flag ? ViewStates.Visible : ViewStates.Gone;
                return;
            }

            var property = FindProperty(_target.GetType(), name);
            if (property != null && property.CanWrite)
            {
                var converted = Coerce(Convert(value, property.PropertyType), property.PropertyType);
                if (property.CanRead && Equals(property.GetValue(_target), converted))
                    return;
                property.SetValue(_target, converted);
                return;
            }

            var setter = _target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == "Set" + name && m.GetParameters().Length == 1);
            if (setter != null)
            {
                var parameterType = setter.GetParameters()[0].ParameterType;
                setter.Invoke(_target, new[] { Coerce(Convert(value, parameterType), parameterType) });
                return;
            }

            MvxBindingLog.Trace($"Binding: no target property {name} on {_target.GetType().Name}");
        }

        /// <summary>
        /// Click follows the command's CanExecute as the view's Enabled state.
        /// </summary>
        private void SetCommand(ICommand command, View view)
        {
            if (_command != null && _canExecuteChanged != null)
                _command.CanExecuteChanged -= _canExecuteChanged;

            _command = command;
            _canExecuteChanged = null;
            if (command == null)
                return;

            _canExecuteChanged = (s, e) => view.Enabled = command.CanExecute(null);
            command.CanExecuteChanged += _canExecuteChanged;
            view.Enabled = command.CanExecute(null);
        }

        private void UpdateSource(object targetValue)
        {
            if (_disposed || _updatingTarget || _dataContext == null)
                return;

            var parts = PathParts;
            if (parts.Length == 0)
                return;

            object owner = _dataContext;
            foreach (var part in parts.Take(parts.Length - 1))
            {
                owner = owner == null ? null : FindProperty(owner.GetType(), part)?.GetValue(owner);
            }

            var property = owner == null ? null : FindProperty(owner.GetType(), parts[parts.Length - 1]);
            if (property == null || !property.CanWrite)
                return;

            var value = _description.Converter == null
                ? targetValue
                : _description.Converter.ConvertBack(targetValue, property.PropertyType, _description.ConverterParameter, CultureInfo.CurrentUICulture);

            _updatingSource = true;
            try
            {
                property.SetValue(owner, Coerce(value, property.PropertyType));
            }
            catch (Exception e)
            {
                MvxBindingLog.Trace($"Binding: cannot set source {_description.SourcePath}: {e.Message}");
            }
            finally
            {
                _updatingSource = false;
            }
        }

        /// <summary>
        /// Fits a value to the property type: null to the type's default, anything to string by
        /// ToString, numbers and strings to enums and other convertible types.
        /// </summary>
        internal static object Coerce(object value, Type type)
        {
            if (value == null)
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value))
                return value;
            if (type == typeof(string))
                return System.Convert.ToString(value, CultureInfo.CurrentCulture);

            var underlying = Nullable.GetUnderlyingType(type) ?? type;
            if (underlying.IsEnum)
                return value is string text ? Enum.Parse(underlying, text) : Enum.ToObject(underlying, value);
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(underlying))
            {
                if (value is string s && string.IsNullOrWhiteSpace(s))
                    return Nullable.GetUnderlyingType(type) != null ? null : Activator.CreateInstance(underlying);
                return System.Convert.ChangeType(value, underlying, CultureInfo.CurrentCulture);
            }

            return value;
        }

        /// <summary>
        /// The public instance property of that name declared lowest in the type's hierarchy (so a
        /// property hidden with "new" resolves to the derived one).
        /// </summary>
        internal static PropertyInfo FindProperty(Type type, string name)
        {
            for (var current = type; current != null; current = current.BaseType)
            {
                var property = current.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(p => p.Name == name && p.GetIndexParameters().Length == 0);
                if (property != null)
                    return property;
            }

            return null;
        }

        /// <summary>
        /// Ends the binding; a target property marked MvxSetToNullAfterBinding is set to null.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
                return;

            _disposed = true;
            UnsubscribeSource();
            _targetUnsubscribe?.Invoke();
            _targetUnsubscribe = null;
            if (_command != null && _canExecuteChanged != null)
                _command.CanExecuteChanged -= _canExecuteChanged;

            var property = FindProperty(_target.GetType(), _description.TargetName);
            if (property != null && property.CanWrite && !property.PropertyType.IsValueType
                && property.GetCustomAttribute<MvxSetToNullAfterBindingAttribute>() != null)
            {
                property.SetValue(_target, null);
            }
        }
    }
}

namespace MvvmCross.Binding.Bindings.Target
{
    /// <summary>
    /// A binding target of the app's own: it is handed the bound value (after the converter).
    /// </summary>
    public interface IMvxTargetBinding
    {
        Type TargetValueType { get; }

        void SetValue(object value);
    }
}

namespace MvvmCross.Binding.Bindings.Target.Construction
{
    using MvvmCross.Binding.Bindings.Target;

    public interface IMvxTargetBindingFactoryRegistry
    {
        /// <summary>
        /// A binding to the target name on a TTarget (or a subtype) is made by the creator.
        /// </summary>
        void RegisterCustomBindingFactory<TTarget>(string targetName, Func<TTarget, IMvxTargetBinding> creator)
            where TTarget : class;

        /// <summary>
        /// The custom binding registered last for the target and name; null when there is none.
        /// </summary>
        IMvxTargetBinding CreateBinding(object target, string targetName);
    }

    public class MvxTargetBindingFactoryRegistry : IMvxTargetBindingFactoryRegistry
    {
        private readonly List<Tuple<Type, string, Func<object, IMvxTargetBinding>>> _factories = new List<Tuple<Type, string, Func<object, IMvxTargetBinding>>>();

        public void RegisterCustomBindingFactory<TTarget>(string targetName, Func<TTarget, IMvxTargetBinding> creator)
            where TTarget : class
        {
            _factories.Add(Tuple.Create(typeof(TTarget), targetName, (Func<object, IMvxTargetBinding>)(target => creator((TTarget)target))));
        }

        public IMvxTargetBinding CreateBinding(object target, string targetName)
        {
            return _factories.LastOrDefault(f => f.Item2 == targetName && f.Item1.IsInstanceOfType(target))?.Item3(target);
        }
    }
}

namespace MvvmCross.Binding.BindingContext
{
    public interface IMvxBindingContext
    {
        object DataContext { get; set; }

        void ClearAllBindings();
    }

    public interface IMvxBindingContextOwner
    {
        IMvxBindingContext BindingContext { get; set; }
    }

    public interface IMvxDataConsumer
    {
        object DataContext { get; set; }
    }

    /// <summary>
    /// Holds the bindings made for one view (an activity, fragment or list item). Setting the
    /// data context hands it to every binding, which then pushes the source values to its target.
    /// </summary>
    public class MvxBindingContext : IMvxBindingContext
    {
        private readonly List<MvxTargetBinding> _bindings = new List<MvxTargetBinding>();
        private object _dataContext;

        public MvxBindingContext(object dataContext = null)
        {
            _dataContext = dataContext;
        }

        public object DataContext
        {
            get => _dataContext;
            set
            {
                _dataContext = value;
                foreach (var binding in _bindings.ToList())
                    binding.DataContext = value;
            }
        }

        public void AddBinding(MvxTargetBinding binding)
        {
            _bindings.Add(binding);
            binding.DataContext = _dataContext;
        }

        public void ClearAllBindings()
        {
            foreach (var binding in _bindings)
                binding.Dispose();
            _bindings.Clear();
        }
    }

    public static class MvxBindingContextOwnerExtensions
    {
        public static MvxFluentBindingDescriptionSet<TTarget, TSource> CreateBindingSet<TTarget, TSource>(this TTarget target)
            where TTarget : class, IMvxBindingContextOwner
        {
            return new MvxFluentBindingDescriptionSet<TTarget, TSource>(target);
        }
    }

    /// <summary>
    /// Collects fluent bindings of views against the owner's data context (a TSource);
    /// <see cref="Apply"/> adds them to the owner's binding context.
    /// </summary>
    public class MvxFluentBindingDescriptionSet<TOwningTarget, TSource>
        where TOwningTarget : class, IMvxBindingContextOwner
    {
        private readonly TOwningTarget _owner;
        private readonly List<Tuple<object, MvxBindingDescription>> _descriptions = new List<Tuple<object, MvxBindingDescription>>();

        public MvxFluentBindingDescriptionSet(TOwningTarget owner)
        {
            _owner = owner;
        }

        public MvxFluentBindingDescription<TChildTarget, TSource> Bind<TChildTarget>(TChildTarget childTarget)
            where TChildTarget : class
        {
            var description = new MvxBindingDescription();
            _descriptions.Add(Tuple.Create((object)childTarget, description));
            return new MvxFluentBindingDescription<TChildTarget, TSource>(description);
        }

        public void Apply()
        {
            var context = (MvxBindingContext)_owner.BindingContext;
            foreach (var item in _descriptions)
                context.AddBinding(new MvxTargetBinding(item.Item1, item.Item2));
            _descriptions.Clear();
        }
    }

    public class MvxFluentBindingDescription<TTarget, TSource>
        where TTarget : class
    {
        private readonly MvxBindingDescription _description;

        public MvxFluentBindingDescription(MvxBindingDescription description)
        {
            _description = description;
        }

        public MvxFluentBindingDescription<TTarget, TSource> For(string targetPropertyName)
        {
            _description.TargetName = targetPropertyName;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> For(Expression<Func<TTarget, object>> targetProperty)
        {
            _description.TargetName = PathOf(targetProperty.Body);
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> To(string sourcePath)
        {
            _description.SourcePath = sourcePath;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> To(Expression<Func<TSource, object>> sourceProperty)
        {
            _description.SourcePath = PathOf(sourceProperty.Body);
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> WithConversion(string converterName, object converterParameter = null)
        {
            _description.Converter = MvxBindingDescription.FindConverter(converterName);
            _description.ConverterParameter = converterParameter;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> WithConversion(IMvxValueConverter converter, object converterParameter = null)
        {
            _description.Converter = converter;
            _description.ConverterParameter = converterParameter;
            return this;
        }

        /// <summary>
        /// "A.B" for x => x.A.B; boxing conversions are looked through.
        /// </summary>
        private static string PathOf(Expression body)
        {
            var names = new List<string>();
            var current = body;
            while (true)
            {
                if (current is UnaryExpression unary && (unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked))
                {
                    current = unary.Operand;
                    continue;
                }

                if (current is MemberExpression member)
                {
                    names.Insert(0, member.Member.Name);
                    current = member.Expression;
                    continue;
                }

                break;
            }

            return string.Join(".", names);
        }
    }
}
