// Stand-in for Xamarin.CommunityToolkit (ObjectModel): ObservableObject, AsyncCommand, AsyncCommand<T>, IAsyncCommand.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamarin.CommunityToolkit.ObjectModel
{
    public abstract class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = "",
            Action onChanging = null, Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;
            onChanging?.Invoke();
            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = "") =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// The toolkit's IAsyncCommand declares ExecuteAsync, which lets callers await the command.
    /// This one is empty, so callers can only use ICommand.Execute.
    /// </summary>
    public interface IAsyncCommand : ICommand
    {
    }

    public class AsyncCommand<T> : ICommand
    {
        readonly Func<T, Task> execute;
        readonly Func<object, bool> canExecute;
        readonly bool allowsMultipleExecutions;
        int executions;

        public AsyncCommand(Func<T, Task> execute, Func<object, bool> canExecute = null, bool allowsMultipleExecutions = true)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            this.canExecute = canExecute;
            this.allowsMultipleExecutions = allowsMultipleExecutions;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) =>
            (allowsMultipleExecutions || executions == 0) && (canExecute?.Invoke(parameter) ?? true);

        // Like the toolkit, the task is fired and forgotten; an exception it throws goes to the caller's context.
        public async void Execute(object parameter)
        {
            if (!allowsMultipleExecutions && executions > 0)
                return;
            executions++;
            if (!allowsMultipleExecutions) CanExecuteChanged?.Invoke(this, EventArgs.Empty);
            try
            {
                await execute(parameter == null ? default : (T)parameter);
            }
            finally
            {
                executions--;
                if (!allowsMultipleExecutions) CanExecuteChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public class AsyncCommand : AsyncCommand<object>, IAsyncCommand
    {
        public AsyncCommand(Func<Task> execute, Func<object, bool> canExecute = null, bool allowsMultipleExecutions = true)
            : base(_ => execute(), canExecute, allowsMultipleExecutions)
        {
        }
    }
}
