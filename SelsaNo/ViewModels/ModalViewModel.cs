/*
 * Base for modal view models that return a value. Callers await GetResultAsync and subclasses
 * complete it with SetResult. Stopping the modal completes it with GetDefaultResult if nothing was
 * set.
 */
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.ObjectModel;

namespace SelsaNo.ViewModels
{
    public abstract class ModalViewModel : ViewModel
    {
        private readonly TaskCompletionSource<object> _resultTcs = new TaskCompletionSource<object>();


        public ModalViewModel()
        {
            GoBackCommand = new AsyncCommand(_modalService.PopAsync);
        }

        public Task<object> GetResultAsync()
        {
            return _resultTcs.Task;
        }

        public void SetResult(object result)
        {
            _resultTcs.SetResult(result);
        }

        protected virtual object GetDefaultResult()
        {
            return null;
        }

        public sealed override bool OnBackButtonPressed()
        {
            GoBackCommand.Execute(null);
            return true;
        }

        public override void OnStop()
        {
            base.OnStop();
            // TrySetResult leaves an earlier SetResult value in place, so a saved result survives
            // the modal being closed.
            _resultTcs.TrySetResult(GetDefaultResult());
        }
    }
}
