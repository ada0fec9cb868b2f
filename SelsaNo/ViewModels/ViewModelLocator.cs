using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using SelsaNo.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelsaNo.ViewModels
{
    /// <summary>
    /// Gives a page or view its view model when AutoWireViewModel is set to true on it.
    /// </summary>
    public static class ViewModelLocator
    {
        public static readonly BindableProperty AutoWireViewModelProperty =
            BindableProperty.CreateAttached("AutoWireViewModel", typeof(bool), typeof(ViewModelLocator), false, propertyChanged: OnAutoWireViewModelChanged);

        public static bool GetAutoWireViewModel(BindableObject bindable)
        {
            return (bool)bindable.GetValue(AutoWireViewModelProperty);
        }

        public static void SetAutoWireViewModel(BindableObject bindable, bool value)
        {
            bindable.SetValue(AutoWireViewModelProperty, value);
        }

        /// <summary>
        /// Runs inside the view's InitializeComponent, so the view model is its BindingContext when
        /// the constructor returns. The view model is the type the view's XAML names in x:DataType,
        /// else XxxViewModel for XxxPage, XxxTab, XxxModal or Xxx; without one the view is left as
        /// it is. Its constructor's parameters are taken from ServiceProvider.
        /// </summary>
        private static void OnAutoWireViewModelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bool)newValue)
            {
                return;
            }

            var viewType = bindable.GetType();
            var viewModelType = GetDataType(viewType)
                ?? viewType.Assembly.GetType("SelsaNo.ViewModels." + Regex.Replace(viewType.Name, "(Page|Tab|Modal)$", "") + "ViewModel");
            if (viewModelType == null)
            {
                return;
            }

            var constructor = viewModelType.GetConstructors()[0];
            var arguments = constructor.GetParameters().Select(p => ServiceProvider.GetService(p.ParameterType)).ToArray();
            bindable.BindingContext = constructor.Invoke(arguments);
        }

        /// <summary>
        /// The view model type named by x:DataType on the root of the view's XAML, or null.
        /// </summary>
        private static Type GetDataType(Type viewType)
        {
            // Compiled XAML is not kept as a resource, so such a view gets its view model by name.
            var resourceId = viewType.Assembly.GetCustomAttributes<XamlResourceIdAttribute>().FirstOrDefault(a => a.Type == viewType)?.ResourceId;
            using var stream = resourceId == null ? null : viewType.Assembly.GetManifestResourceStream(resourceId);
            if (stream == null)
            {
                return null;
            }

            var root = XDocument.Load(stream).Root;

            // For example x:DataType="vm:SearchViewModel" with xmlns:vm="clr-namespace:SelsaNo.ViewModels".
            var dataType = ((string)root.Attribute(XName.Get("DataType", "http://schemas.microsoft.com/winfx/2009/xaml")))?.Split(':');
            if (dataType?.Length != 2)
            {
                return null;
            }

            var clrNamespace = root.GetNamespaceOfPrefix(dataType[0]).NamespaceName.Split(';')[0].Replace("clr-namespace:", "");
            var type = viewType.Assembly.GetType(clrNamespace + "." + dataType[1]);

            return typeof(ViewModel).IsAssignableFrom(type) ? type : null;
        }
    }
}
