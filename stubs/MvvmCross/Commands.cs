// Replacement for MvvmCross (not served here): synchronous and asynchronous commands.
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace MvvmCross.Commands
{
    /// <summary>
    /// A command parameter as T; a number given for an enum becomes that enum value, as a cast does.
    /// </summary>
    internal static class MvxCommandParameter
    {
        public static T As<T>(object parameter)
        {
            if (parameter is T typed)
                return typed;
            // A non-null parameter that is neither a T nor an enum number gives default(T) in this
            // stub, where the library's MvxCommand<T> casts the parameter and a wrong type throws
            // InvalidCastException.
            return parameter != null && typeof(T).IsEnum ? (T)Enum.ToObject(typeof(T), parameter) : default(T);
        }
    }

    public interface IMvxCommand : ICommand
    {
        void RaiseCanExecuteChanged();

        void Execute();

        bool CanExecute();
    }

    public interface IMvxCommand<T> : IMvxCommand
    {
        void Execute(T parameter);

        bool CanExecute(T parameter);
    }

    public interface IMvxAsyncCommand : IMvxCommand
    {
        Task ExecuteAsync(object parameter = null);
    }

    public interface IMvxAsyncCommand<T> : IMvxCommand<T>
    {
        Task ExecuteAsync(T parameter);
    }

    public class MvxCommand : IMvxCommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public MvxCommand(Action execute, Func<bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);

        public bool CanExecute() => _canExecute == null || _canExecute();

        public bool CanExecute(object parameter) => CanExecute();

        public void Execute()
        {
            if (CanExecute())
                _execute();
        }

        public void Execute(object parameter) => Execute();
    }

    public class MvxCommand<T> : IMvxCommand<T>
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public MvxCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);

        public bool CanExecute(T parameter) => _canExecute == null || _canExecute(parameter);

        public bool CanExecute(object parameter) => CanExecute(MvxCommandParameter.As<T>(parameter));

        public void Execute(T parameter)
        {
            if (CanExecute(parameter))
                _execute(parameter);
        }

        public void Execute(object parameter) => Execute(MvxCommandParameter.As<T>(parameter));

        public bool CanExecute() => CanExecute(default(T));

        public void Execute() => Execute(default(T));
    }

    /// <summary>
    /// Shared part of the asynchronous commands: while one execution runs, the command cannot
    /// execute again and a further Execute is ignored.
    /// </summary>
    public abstract class MvxAsyncCommandBase
    {
        private readonly object _lock = new object();
        private bool _isRunning;

        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);

        protected bool IsRunning
        {
            get { lock (_lock) return _isRunning; }
        }

        protected async Task Run(Func<Task> execution)
        {
            lock (_lock)
            {
                // A second Execute while one is still running returns at once in this stub; the
                // library's async commands take an allowConcurrentExecutions constructor argument
                // that can let executions overlap.
                if (_isRunning)
                    return;
                _isRunning = true;
            }

            RaiseCanExecuteChanged();
            try
            {
                await execution();
            }
            finally
            {
                lock (_lock)
                {
                    _isRunning = false;
                }

                RaiseCanExecuteChanged();
            }
        }
    }

    public class MvxAsyncCommand : MvxAsyncCommandBase, IMvxAsyncCommand
    {
        private readonly Func<Task> _execute;
        private readonly Func<bool> _canExecute;

        public MvxAsyncCommand(Func<Task> execute, Func<bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public bool CanExecute() => !IsRunning && (_canExecute == null || _canExecute());

        public bool CanExecute(object parameter) => CanExecute();

        public Task ExecuteAsync(object parameter = null)
        {
            return CanExecute() ? Run(_execute) : Task.CompletedTask;
        }

        public async void Execute() => await ExecuteAsync();

        public async void Execute(object parameter) => await ExecuteAsync(parameter);
    }

    public class MvxAsyncCommand<T> : MvxAsyncCommandBase, IMvxAsyncCommand<T>
    {
        private readonly Func<T, Task> _execute;
        private readonly Func<T, bool> _canExecute;

        public MvxAsyncCommand(Func<T, Task> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public bool CanExecute(T parameter) => !IsRunning && (_canExecute == null || _canExecute(parameter));

        public bool CanExecute(object parameter) => CanExecute(MvxCommandParameter.As<T>(parameter));

        public Task ExecuteAsync(T parameter)
        {
            return CanExecute(parameter) ? Run(() => _execute(parameter)) : Task.CompletedTask;
        }

        public async void Execute(T parameter) => await ExecuteAsync(parameter);

        public async void Execute(object parameter) => await ExecuteAsync(MvxCommandParameter.As<T>(parameter));

        public bool CanExecute() => CanExecute(default(T));

        public async void Execute() => await ExecuteAsync(default(T));
    }
}
