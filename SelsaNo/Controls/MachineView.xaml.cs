/*
 * A reusable Xamarin.Forms view that exposes a machine model and a command as bindable properties,
 * so a parent page can bind both into it.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace SelsaNo.Controls
{
    public partial class MachineView : ContentView
    {
        /// <summary>
        /// One-way with a null default, so values flow only from the binding source into this view.
        /// </summary>
        public static readonly BindableProperty MachineProperty = BindableProperty.Create
            ("Machine", typeof(SelsaNo.Models.Machine), typeof(MachineView), null, BindingMode.OneWay);
        public static readonly BindableProperty MachineProductListCommandProperty = BindableProperty.Create
            ("MachineProductListCommand", typeof(ICommand), typeof(MachineView), null, BindingMode.OneWay);

        public ICommand MachineProductListCommand
        {
            get => (ICommand)GetValue(MachineProductListCommandProperty);
            set => SetValue(MachineProductListCommandProperty, value);
        }
        /// <summary>
        /// Reads and writes go through the bindable property store, so bindings see the changes.
        /// </summary>
        public SelsaNo.Models.Machine Machine { get => (SelsaNo.Models.Machine)GetValue(MachineProperty); set => SetValue(MachineProperty, value); }
        public MachineView()
        {
            // Builds the XAML-defined children.
            InitializeComponent();
        }
    }
}
