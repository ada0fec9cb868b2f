/*
 * Modal view model whose add command returns the bound Card instance itself as the modal result.
 */
using SelsaNo.Models;
using System.Windows.Input;
using Xamarin.Forms;

namespace SelsaNo.ViewModels
{
    public class AddCardViewModel : ModalViewModel
    {
        public ICommand AddCommand { get; }

        public CreditCard Card { get; } = new CreditCard();

        public AddCardViewModel()
        {
            AddCommand = new Command(() =>
            {
                SetResult(Card);
            });
        }
    }
}
