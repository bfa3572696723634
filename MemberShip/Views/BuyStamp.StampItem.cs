using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;

using ZXing.Net.Mobile.Forms;
using Newtonsoft.Json.Linq;

using Plugin.FirebasePushNotification;
using Newtonsoft.Json;

using FFImageLoading.Transformations;
using Xamarin.Essentials;
using Rg.Plugins.Popup.Extensions;
using System.Net.Mail;
using System.Net.Http;
using System.Runtime.CompilerServices;

namespace MemberShip.Views
{     
    public partial class BuyStamp : ContentPage
	{
        // One row of five stamps with the lines that join them.
        View CreateStampItem()
        {
            // Nine columns: stamps sit in even columns 0, 2, 4, 6, 8 and the joining lines in odd
            // columns 1, 3, 5, 7. Row 0 holds the stamps; row 1 holds the vertical links below the
            // end stamps.
            Grid grid = new Grid
            {
                StyleId = "g_item",
                RowSpacing = 0,
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };

            for (int column = 0; column < 9; column++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = column % 2 == 0 ? new GridLength(10, GridUnitType.Star) : new GridLength(15)
                });
            }

            RowDefinition stampRow = new RowDefinition();
            // The stamp row height comes from the binding context, so the whole row resizes with
            // it.
            stampRow.SetBinding(RowDefinition.HeightProperty, "RowHeight");
            grid.RowDefinitions.Add(stampRow);
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });

            bool isIOS = Device.RuntimePlatform == Device.iOS;

            // index runs from 1 to 5 and is appended to every binding path. The binding context
            // therefore needs five of each property, for example Stamp_IDX_1 to Stamp_IDX_5.
            for (int index = 1; index <= 5; index++)
            {
                Frame frame = new Frame
                {
                    CornerRadius = isIOS ? 25f : 100f,
                    Padding = isIOS ? new Thickness(1) : new Thickness(3),
                    HasShadow = false
                };
                frame.SetBinding(Frame.BorderColorProperty, "Stamp_BorderColor_" + index);
                frame.SetBinding(VisualElement.BackgroundColorProperty, "Stamp_BackColor_" + index);
                Grid.SetRow(frame, 0);
                // This maps stamps 1..5 to columns 0, 2, 4, 6, 8.
                Grid.SetColumn(frame, (index - 1) * 2);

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
                titleLabel.SetBinding(Label.TextColorProperty, "Stamp_TextColor_" + index);
                // The title and number share one visibility binding, so they are shown or hidden
                // together.
                titleLabel.SetBinding(VisualElement.IsVisibleProperty, "Stamp_TextVisible_" + index);
                stack.Children.Add(titleLabel);

                Label numberLabel = new Label
                {
                    BackgroundColor = Color.Transparent,
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontFamily = "GmarketSansBold",
                    FontSize = 20,
                    Margin = new Thickness(0, -5, 0, 0)
                };
                numberLabel.SetBinding(Label.TextProperty, "Stamp_IDX_" + index);
                numberLabel.SetBinding(Label.TextColorProperty, "Stamp_TextColor_" + index);
                numberLabel.SetBinding(VisualElement.IsVisibleProperty, "Stamp_TextVisible_" + index);
                stack.Children.Add(numberLabel);

                ImageButton couponButton = new ImageButton
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(0),
                    Aspect = Aspect.AspectFit,
                    BackgroundColor = Color.Transparent
                };
                // Only the middle stamp's button gets rounded corners.
                if (index == 3)
                    couponButton.CornerRadius = 10;
                couponButton.SetBinding(ImageButton.SourceProperty, "Stamp_Image_" + index);
                // These paths must match the binding context's property names exactly. A path that
                // matches nothing raises no error and leaves the default visibility.
                couponButton.SetBinding(VisualElement.IsVisibleProperty, "Stamp_Cupon_Visible_" + index);
                couponButton.Clicked += ImageButton_Clicked;
                // ImageButton_Clicked can read the row's binding context from the sender's
                // CommandParameter.
                couponButton.SetBinding(ImageButton.CommandParameterProperty, ".");
                stack.Children.Add(couponButton);

                frame.Content = stack;
                grid.Children.Add(frame);

                // There are four lines for five stamps. The line after a stamp goes in column
                // (index - 1) * 2 + 1, so stamp 2 gives column 3.
                if (index < 5)
                {
                    Image horizontalLine = new Image
                    {
                        Source = LineImage("MemberShip.Image.img_stamp_line_horizontal.png"),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Aspect = Aspect.AspectFit
                    };
                    Grid.SetRow(horizontalLine, 0);
                    Grid.SetColumn(horizontalLine, (index - 1) * 2 + 1);
                    horizontalLine.SetBinding(VisualElement.IsVisibleProperty, "Stamp_Line_Horizontal_Visible_" + index);
                    grid.Children.Add(horizontalLine);
                }
            }

            Image leftLine = new Image
            {
                Source = LineImage("MemberShip.Image.img_stamp_line_vertical.png"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Aspect = Aspect.AspectFit
            };
            // The left and right vertical links sit under the first and last stamps, in columns 0
            // and 8, and each has its own visibility binding.
            Grid.SetRow(leftLine, 1);
            Grid.SetColumn(leftLine, 0);
            leftLine.SetBinding(VisualElement.IsVisibleProperty, "Stamp_Line_Vertical_Left_Visible");
            grid.Children.Add(leftLine);

            Image rightLine = new Image
            {
                Source = LineImage("MemberShip.Image.img_stamp_line_vertical.png"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Aspect = Aspect.AspectFit
            };
            Grid.SetRow(rightLine, 1);
            Grid.SetColumn(rightLine, 8);
            rightLine.SetBinding(VisualElement.IsVisibleProperty, "Stamp_Line_Vertical_Right_Visible");
            grid.Children.Add(rightLine);

            return grid;
        }

        static ImageSource LineImage(string resource)
        {
            // This resolves the embedded resource outside XAML by calling the markup extension
            // directly with no service provider.
            return (ImageSource)new ImageResourceExtension { Source = resource }.ProvideValue(null);
        }
	}
}
