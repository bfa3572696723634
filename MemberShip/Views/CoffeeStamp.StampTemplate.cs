/*
 * Builds one row of a stamp card as a Grid whose look comes almost entirely from data bindings on
 * the current binding context. CreateStampTemplate places five stamp frames in the even columns of
 * a nine-column grid. It puts horizontal connector images between the stamps and vertical
 * connector images under the first and last stamp. Each stamp's colours, number text, image and
 * visibility bind to properties suffixed with that stamp's position from 1 to 5. Tapping a stamp
 * image raises ImageButton_Clicked, and the button's CommandParameter is bound to the whole item.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;


using MemberShip;

using System.Runtime.CompilerServices;
using Plugin.DeviceInfo;
using Rg.Plugins.Popup.Extensions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using ZXing.Net.Mobile.Forms;
using ZXing;

namespace MemberShip.Views
{
	public partial class CoffeeStamp : ContentPage
	{
		private async void ImageButton_Clicked(object sender, EventArgs e)
		{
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

			// Even columns 0, 2, 4, 6 and 8 are star-sized stamp slots of weight 10, and odd
			// columns 1, 3, 5 and 7 are fixed 15-unit gaps for connectors, so five stamps plus
			// four gaps make nine columns.
			for (int column = 0; column < 9; column++)
			{
				grid.ColumnDefinitions.Add(new ColumnDefinition
				{
					Width = column % 2 == 0 ? new GridLength(10, GridUnitType.Star) : new GridLength(15)
				});
			}

			// Row 0's height follows the item's RowHeight property, while row 1 is fixed at 30
			// units and holds only the vertical connectors.
			RowDefinition stampRow = new RowDefinition();
			stampRow.SetBinding(RowDefinition.HeightProperty, "RowHeight");
			grid.RowDefinitions.Add(stampRow);
			grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });

			for (int number = 1; number <= 5; number++)
			{
				// Maps the stamp number to its even column: number 1 goes to column 0, number 3 to
				// column 4 and number 5 to column 8.
				int column = (number - 1) * 2;

				Frame frame = new Frame { HasShadow = false };
				frame.SetBinding(Frame.BorderColorProperty, "Stamp_BorderColor_" + number);
				frame.SetBinding(VisualElement.BackgroundColorProperty, "Stamp_BackColor_" + number);
				// Corner radius and padding are set only for Android and iOS, and on any other
				// platform the Frame keeps its defaults.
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
				// The title and number labels share the same text colour and visibility bindings,
				// so they show and hide together, while the image button below them uses a
				// separate visibility property.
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
				stampButton.SetBinding(ImageButton.CommandParameterProperty, ".");
				stampButton.Clicked += ImageButton_Clicked;
				stack.Children.Add(stampButton);

				frame.Content = stack;
				Grid.SetRow(frame, 0);
				Grid.SetColumn(frame, column);
				grid.Children.Add(frame);

				// Connectors only sit between stamps, so stamp 5 gets none, and connector n lands
				// in column 2n-1, for example connector 2 in column 3.
				if (number < 5)
				{
					Image lineImage = new Image
					{
						Source = ImageFromResource("MemberShip.Image.img_stamp_line_horizontal.png"),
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

			// The vertical connectors go in row 1 under stamp 1 (column 0) and stamp 5 (column 8),
			// and each has its own visibility binding.
			Image leftLine = new Image
			{
				Source = ImageFromResource("MemberShip.Image.img_stamp_line_vertical.png"),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Aspect = Aspect.AspectFit
			};
			leftLine.SetBinding(VisualElement.IsVisibleProperty, "Stamp_Line_Vertical_Left_Visible");
			Grid.SetRow(leftLine, 1);
			Grid.SetColumn(leftLine, 0);
			grid.Children.Add(leftLine);

			Image rightLine = new Image
			{
				Source = ImageFromResource("MemberShip.Image.img_stamp_line_vertical.png"),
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
	}
}
