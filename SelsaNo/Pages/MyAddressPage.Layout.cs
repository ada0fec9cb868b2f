/*
 * Builds the address page in code: page styles, an Add address toolbar item, and a StateLayout
 * switching by LoadState between spinner, address list and empty label.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.TextInputLayout;
using Xamarin.CommunityToolkit.UI.Views;
using SelsaNo.ViewModels;

namespace SelsaNo.Pages
{
	[XamlFilePath("Views\\Pages\\MyAddressPage.xaml")]
	public partial class MyAddressPage : Page
	{
		private void InitializeComponent()
		{
			Title = "My Address";
			SetValue(ViewModelLocator.AutoWireViewModelProperty, true);
			Style = (Style)FindStaticResource("PageWithTitleBar");

			Resources.Add(new Style(typeof(SfTextInputLayout))
			{
				Setters =
				{
					new Setter
					{
						Property = SfTextInputLayout.InputViewPaddingProperty,
						Value = new Thickness(0.0, 10.0)
					},
					new Setter
					{
						Property = SfTextInputLayout.ContainerTypeProperty,
						Value = ContainerType.Filled
					},
					new Setter
					{
						Property = SfTextInputLayout.ContainerBackgroundColorProperty,
						Value = FindStaticResource("BackgroundSecondaryColor")
					},
					new Setter
					{
						Property = SfTextInputLayout.ReserveSpaceForAssistiveLabelsProperty,
						Value = false
					}
				}
			});
			Resources.Add(new Style(typeof(Entry))
			{
				Setters =
				{
					new Setter
					{
						Property = Entry.TextColorProperty,
						Value = FindStaticResource("TextSecondaryColor")
					},
					new Setter
					{
						Property = VisualElement.TranslationYProperty,
						Value = Device.RuntimePlatform == Device.Android ? 2.0 : 0.0
					}
				}
			});
			Resources.Add("Icon", new Style(typeof(Image))
			{
				Setters =
				{
					new Setter
					{
						Property = VisualElement.HeightRequestProperty,
						Value = 20.0
					},
					new Setter
					{
						Property = VisualElement.WidthRequestProperty,
						Value = 20.0
					},
					new Setter
					{
						Property = View.HorizontalOptionsProperty,
						Value = LayoutOptions.Center
					},
					new Setter
					{
						Property = View.VerticalOptionsProperty,
						Value = LayoutOptions.Center
					}
				}
			});

			ToolbarItem addAddressItem = new ToolbarItem { Text = "Add address" };
			addAddressItem.SetBinding(MenuItem.CommandProperty, "AddAddressCommand");
			addAddressItem.IconImageSource = new FontImageSource
			{
				FontFamily = (string)FindStaticResource("AppIcons"),
				Glyph = "\uE92B",
				Size = 20.0,
				Color = Color.Black
			};
			ToolbarItems.Add(addAddressItem);

			StackLayout layout = new StackLayout
			{
				Margin = new Thickness(-15.0, 0.0)
			};
			layout.SetValue(StateLayout.AnimateStateChangesProperty, false);
			layout.SetBinding(StateLayout.CurrentStateProperty, "LoadState");
			layout.BackgroundColor = (Color)FindStaticResource("BackgroundSecondaryColor");
			layout.Spacing = 0.0;
			ICollection<StateView> stateViews = (ICollection<StateView>)layout.GetValue(StateLayout.StateViewsProperty);

			StateView loadingView = new StateView
			{
				HorizontalOptions = LayoutOptions.Center,
				StateKey = LayoutState.Loading,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				Content = new ActivityIndicator
				{
					IsRunning = true,
					WidthRequest = 50.0
				}
			};
			stateViews.Add(loadingView);

			StateView successView = new StateView
			{
				StateKey = LayoutState.Success
			};
			SfListView addressList = new SfListView
			{
				AutoFitMode = AutoFitMode.DynamicHeight
			};
			addressList.SetBinding(SfListView.ItemsSourceProperty, "Addresses");
			addressList.SelectionMode = Syncfusion.ListView.XForms.SelectionMode.Multiple;

			addressList.HeaderTemplate = SpacerTemplate;

			addressList.ItemTemplate = new DataTemplate(CreateAddressTemplateView);

			successView.Content = addressList;
			stateViews.Add(successView);

			Label noAddressesLabel = new Label
			{
				FontSize = 25.0,
				Text = "No addresses",
				TextColor = (Color)FindStaticResource("TextSecondaryColor")
			};
			StateView emptyView = new StateView
			{
				HorizontalOptions = LayoutOptions.Center,
				StateKey = LayoutState.Empty,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				Content = noAddressesLabel
			};
			stateViews.Add(emptyView);

			Content = layout;
		}

		private object FindStaticResource(string key)
		{
			if (Resources.TryGetValue(key, out object value))
			{
				return value;
			}
			return Application.Current.Resources[key];
		}
	}
}
