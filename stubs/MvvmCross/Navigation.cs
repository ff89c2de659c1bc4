// Replacement for MvvmCross (not served here): navigation between view models, and the presenter hook the platform registers.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.Navigation
{
    public interface IMvxNavigationService
    {
        /// <summary>
        /// In this stub the navigation and close calls take only the view model type, the parameter
        /// and the result, while MvvmCross's also accept optional arguments such as a cancellation
        /// token.
        /// </summary>
        Task Navigate<TViewModel>() where TViewModel : IMvxViewModel;

        Task Navigate<TViewModel, TParameter>(TParameter param) where TViewModel : IMvxViewModel<TParameter>;

        Task<TResult> Navigate<TViewModel, TResult>() where TViewModel : IMvxViewModelResult<TResult>;

        Task<TResult> Navigate<TViewModel, TParameter, TResult>(TParameter param) where TViewModel : IMvxViewModel<TParameter, TResult>;

        Task<bool> Close(IMvxViewModel viewModel);

        Task<bool> Close<TResult>(IMvxViewModelResult<TResult> viewModel, TResult result);
    }

    /// <summary>
    /// Builds the view model through the registered <see cref="IMvxViewModelLocator"/>, calls
    /// Prepare() and Prepare(param), starts Initialize(), hands the view model to the registered
    /// <see cref="IMvxViewPresenter"/> (if any) and waits for Initialize to finish. A navigation
    /// for a result also waits until the view model is closed: closed with a result it returns
    /// that result, closed without one it returns default.
    /// </summary>
    public class MvxNavigationService : IMvxNavigationService
    {
        private readonly object _lock = new object();
        private readonly Dictionary<IMvxViewModel, TaskCompletionSource<object>> _pendingResults =
            new Dictionary<IMvxViewModel, TaskCompletionSource<object>>();

        public Task Navigate<TViewModel>() where TViewModel : IMvxViewModel
        {
            var viewModel = Load(typeof(TViewModel));
            viewModel.Prepare();
            return Show(viewModel);
        }

        public Task Navigate<TViewModel, TParameter>(TParameter param) where TViewModel : IMvxViewModel<TParameter>
        {
            var viewModel = (IMvxViewModel<TParameter>)Load(typeof(TViewModel));
            viewModel.Prepare();
            viewModel.Prepare(param);
            return Show(viewModel);
        }

        public async Task<TResult> Navigate<TViewModel, TResult>() where TViewModel : IMvxViewModelResult<TResult>
        {
            var viewModel = (IMvxViewModelResult<TResult>)Load(typeof(TViewModel));
            var closed = ExpectResult(viewModel);
            viewModel.Prepare();
            await Show(viewModel);
            return await WaitForResult<TResult>(closed);
        }

        public async Task<TResult> Navigate<TViewModel, TParameter, TResult>(TParameter param) where TViewModel : IMvxViewModel<TParameter, TResult>
        {
            var viewModel = (IMvxViewModel<TParameter, TResult>)Load(typeof(TViewModel));
            var closed = ExpectResult(viewModel);
            viewModel.Prepare();
            viewModel.Prepare(param);
            await Show(viewModel);
            return await WaitForResult<TResult>(closed);
        }

        public Task<bool> Close(IMvxViewModel viewModel)
        {
            var presenter = Presenter();
            var closed = presenter == null || presenter.Close(viewModel);

            TaskCompletionSource<object> pending;
            lock (_lock)
            {
                if (_pendingResults.TryGetValue(viewModel, out pending))
                    _pendingResults.Remove(viewModel);
            }

            pending?.TrySetResult(null);
            return Task.FromResult(closed);
        }

        public Task<bool> Close<TResult>(IMvxViewModelResult<TResult> viewModel, TResult result)
        {
            viewModel.CloseCompletionSource?.TrySetResult(result);
            return Close(viewModel);
        }

        private static IMvxViewModel Load(Type viewModelType)
        {
            return Mvx.Resolve<IMvxViewModelLocator>().Load(viewModelType);
        }

        private static IMvxViewPresenter Presenter()
        {
            return Mvx.CanResolve<IMvxViewPresenter>() ? Mvx.Resolve<IMvxViewPresenter>() : null;
        }

        private static async Task Show(IMvxViewModel viewModel)
        {
            var initialize = viewModel.Initialize();
            Presenter()?.Show(viewModel);
            await initialize;
        }

        private TaskCompletionSource<object> ExpectResult<TResult>(IMvxViewModelResult<TResult> viewModel)
        {
            var completion = new TaskCompletionSource<object>();
            viewModel.CloseCompletionSource = completion;
            lock (_lock)
            {
                _pendingResults[viewModel] = completion;
            }

            return completion;
        }

        private static async Task<TResult> WaitForResult<TResult>(TaskCompletionSource<object> closed)
        {
            var result = await closed.Task;
            return result is TResult typed ? typed : default(TResult);
        }
    }
}

namespace MvvmCross.Presenters
{
    /// <summary>
    /// Shows and closes the view of a view model; the platform registers one in the container.
    /// </summary>
    public interface IMvxViewPresenter
    {
        void Show(IMvxViewModel viewModel);

        bool Close(IMvxViewModel viewModel);
    }
}
