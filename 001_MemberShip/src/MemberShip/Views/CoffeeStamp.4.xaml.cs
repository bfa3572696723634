using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;


using MemberShip;
using MemberShip.DataModels;

using System.Runtime.CompilerServices;
using Plugin.DeviceInfo;
using Rg.Plugins.Popup.Extensions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using ZXing.Net.Mobile.Forms;
using ZXing.Mobile;
using ZXing;

namespace MemberShip.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CoffeeStamp : ContentPage
	{
		int Stamp_Visible_Count;
		View View_Dataview;

		public CoffeeStamp()
		{
            InitializeComponent();

			// Nexus tablets get a 4/4 screen share minus 225, others 4/5 minus 200. Integer
			// division on ScreenHeight applies only if it is an integer type.
			if(DeviceInfo.Model.Contains("Nexus") == true) // 넥서스 패드
            {
				dataviewRow.BindingContext = new { RowHeight = (App.ScreenHeight / 4) * 4 - 225 };
			}
			else // 아이패드 등
			{
				// Example: with ScreenHeight 1000 the row height is 200 * 4 - 200 = 600.
				dataviewRow.BindingContext = new { RowHeight = (App.ScreenHeight / 5) * 4 - 200 };
			}

			Stamp_Visible_Count = 0;
			View_Dataview = null;
		}
		protected override void OnAppearing()
		{
			try
			{
				base.OnAppearing();
				// Redraw only when an earlier call left a positive count and a view, so a first
				// appearance with nothing loaded does nothing.
				if (Stamp_Visible_Count > 0 && View_Dataview != null)
					Dataview_Set(View_Dataview, Stamp_Visible_Count);
			}
			catch
			{

			}
		}
		public void Datalist_Load(MemberAccount account)
        {
			// Resetting the count here means OnAppearing skips Dataview_Set until something raises
			// it again.
			Stamp_Visible_Count = 0;

			List<View> Dataviews = grid_item.Children.ToList();

			// The child index passed to SetStampData follows the order the children were added to
			// grid_item. Reordering the children changes which data each one gets.
			for (int i = 0; i < Dataviews.Count; i++)
			{
				(BindingContext as MemberViewModel).SetStampData(Dataviews[i], i);
			}
		}
		public void Dataview_Set(View view, int index)
        {
			// Zero or negative indexes leave the view untouched.
			if (index <= 0)
				return;

			// Indexes above 10 are clamped to 10. Only 1 to 5 match a branch, so 6 to 10 fall
			// through with nothing assigned.
			if (index > 10) // 최대 10개
			{
				index = 10;
			}

			View KindView = null;
			View LineView = null;

			if (index == 1)
			{
				KindView = view; LineView = null;   
			}
			else if (index == 2)
			{
				KindView = view; LineView = null;
			}
			else if (index == 3)
			{
				KindView = view; LineView = null;
			}
			else if (index == 4)
			{
				KindView = view; LineView = null;
			}
			else if (index == 5)
			{
				KindView = view; LineView = null;
			}
		}
		private async void ImageButton_Clicked(object sender, EventArgs e)
		{
		}

		public void OnCoffeeStampSearch(string text, View view)
        {
			foreach (View child in grid_item.Children)
            {
				if (child == view)
                {

					// Each grid position maps to a fixed capture number and a fixed child index.
					// Column 0 maps to 2, 1 to 3, 3 to 4, 5 to 5 and 7 to 6. Row and column must
					// be read from the matched child, so positions that are not listed trigger no
					// capture.
					if ((int)view.GetValue(Grid.RowProperty) == 0 && (int)view.GetValue(Grid.ColumnProperty) == 0)
						OnStampCapture(text, view, 2, grid_item.Children[0]);

					if ((int)view.GetValue(Grid.RowProperty) == 0 && (int)view.GetValue(Grid.ColumnProperty) == 1)
						OnStampCapture(text, view, 3, grid_item.Children[1]);

					if ((int)view.GetValue(Grid.RowProperty) == 0 && (int)view.GetValue(Grid.ColumnProperty) == 3)
						OnStampCapture(text, view, 4, grid_item.Children[3]);

					if ((int)view.GetValue(Grid.RowProperty) == 0 && (int)view.GetValue(Grid.ColumnProperty) == 5)
						OnStampCapture(text, view, 5, grid_item.Children[5]);

					if ((int)view.GetValue(Grid.RowProperty) == 0 && (int)view.GetValue(Grid.ColumnProperty) == 7)
						OnStampCapture(text, view, 6, grid_item.Children[7]);

				}
            }
		}

		private Grid CreateStampTemplate()
		{
			Grid grid = new Grid
			{
				StyleId = "g_item",
				RowSpacing = 0,
				ColumnSpacing = 0,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Color.Transparent
			};

			// The nine columns alternate, with even columns as 10-star stamp cells and odd columns
			// as fixed 15-unit gaps that hold the linking lines. Stamp n sits in column (n - 1) *
			// 2, so stamp 5 is in column 8.
			for (int column = 0; column < 9; column++)
			{
				grid.ColumnDefinitions.Add(new ColumnDefinition
				{
					Width = column % 2 == 0 ? new GridLength(10, GridUnitType.Star) : new GridLength(15)
				});
			}

			RowDefinition stampRow = new RowDefinition();
			// The first row's height binds to RowHeight from the BindingContext set in the
			// constructor. Without that context the row has no bound height.
			stampRow.SetBinding(RowDefinition.HeightProperty, "RowHeight");
			grid.RowDefinitions.Add(stampRow);
			grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });

			for (int number = 1; number <= 5; number++)
			{
				int column = (number - 1) * 2;

				Frame frame = new Frame { HasShadow = false };
				// Binding paths are built from the stamp number, so the view model needs
				// properties ending in _1 to _5 for each of these names.
				frame.SetBinding(Frame.BorderColorProperty, "Stamp_BorderColor_" + number);
				frame.SetBinding(VisualElement.BackgroundColorProperty, "Stamp_BackColor_" + number);
				// Corner radius and padding are set only for Android and iOS. Other platforms keep
				// the Frame defaults.
				if (Device.RuntimePlatform == Device.Android)
				{
					frame.CornerRadius = 100;
					frame.Padding = 3;
				}
				else if (Device.RuntimePlatform == Device.iOS)
				{
					frame.CornerRadius = 25;
					frame.Padding = 1;
				}

				StackLayout stack = new StackLayout
				{
					Orientation = StackOrientation.Vertical,
					VerticalOptions = LayoutOptions.Center
				};

				Label titleLabel = new Label
				{
					Text = "스탬프",
					BackgroundColor = Color.Transparent,
					HorizontalTextAlignment = TextAlignment.Center,
					FontSize = 12,
					Margin = new Thickness(0, 5, 0, 0)
				};
				titleLabel.SetBinding(Label.TextColorProperty, "Stamp_TextColor_" + number);
				titleLabel.SetBinding(VisualElement.IsVisibleProperty, "Stamp_TextVisible_" + number);
				stack.Children.Add(titleLabel);

				Label numberLabel = new Label
				{
					BackgroundColor = Color.Transparent,
					HorizontalTextAlignment = TextAlignment.Center,
					FontFamily = "GmarketSansBold",
					FontSize = 20,
					Margin = new Thickness(0, -5, 0, 0)
				};
				numberLabel.SetBinding(Label.TextProperty, "Stamp_IDX_" + number);
				numberLabel.SetBinding(Label.TextColorProperty, "Stamp_TextColor_" + number);
				numberLabel.SetBinding(VisualElement.IsVisibleProperty, "Stamp_TextVisible_" + number);
				stack.Children.Add(numberLabel);

				ImageButton stampButton = new ImageButton
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.FillAndExpand,
					Margin = new Thickness(0),
					Aspect = Aspect.AspectFit,
					BackgroundColor = Color.Transparent
				};
				stampButton.SetBinding(ImageButton.SourceProperty, "Stamp_Image_" + number);
				stampButton.SetBinding(VisualElement.IsVisibleProperty, "Stamp_Cupon_Visible_" + number);
				// "." binds the whole BindingContext as the command parameter.
				stampButton.SetBinding(ImageButton.CommandParameterProperty, ".");
				stampButton.Clicked += ImageButton_Clicked;
				stack.Children.Add(stampButton);

				frame.Content = stack;
				Grid.SetRow(frame, 0);
				Grid.SetColumn(frame, column);
				grid.Children.Add(frame);

				// Only four horizontal lines are drawn, one between each pair of neighbouring
				// stamps. Line n sits in the gap column just right of stamp n.
				if (number < 5)
				{
					Image lineImage = new Image
					{
						Source = LoadResourceImage("MemberShip.Image.img_stamp_line_horizontal.png"),
						HorizontalOptions = LayoutOptions.FillAndExpand,
						VerticalOptions = LayoutOptions.FillAndExpand,
						Aspect = Aspect.AspectFit
					};
					lineImage.SetBinding(VisualElement.IsVisibleProperty, "Stamp_Line_Horizontal_Visible_" + number);
					Grid.SetRow(lineImage, 0);
					Grid.SetColumn(lineImage, column + 1);
					grid.Children.Add(lineImage);
				}
			}

			Image leftLine = new Image
			{
				Source = LoadResourceImage("MemberShip.Image.img_stamp_line_vertical.png"),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Aspect = Aspect.AspectFit
			};
			leftLine.SetBinding(VisualElement.IsVisibleProperty, "Stamp_Line_Vertical_Left_Visible");
			// The vertical lines sit in the second, 30-unit row, under the first and last stamp
			// columns.
			Grid.SetRow(leftLine, 1);
			Grid.SetColumn(leftLine, 0);
			grid.Children.Add(leftLine);

			Image rightLine = new Image
			{
				Source = LoadResourceImage("MemberShip.Image.img_stamp_line_vertical.png"),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Aspect = Aspect.AspectFit
			};
			rightLine.SetBinding(VisualElement.IsVisibleProperty, "Stamp_Line_Vertical_Right_Visible");
			Grid.SetRow(rightLine, 1);
			Grid.SetColumn(rightLine, 8);
			grid.Children.Add(rightLine);

			return grid;
		}

		private static ImageSource LoadResourceImage(string source)
		{
			// ProvideValue is called with a null service provider. The resource name must match an
			// embedded resource in the assembly that ImageResourceExtension resolves against.
			return (ImageSource)((IMarkupExtension)new ImageResourceExtension { Source = source }).ProvideValue(null);
		}

	}
}
