/*
 * Builds the delivery request page's view tree in code: a scrolling form of framed entries and
 * pickers above a fixed request button, under two thin divider strips. Every input binds by path
 * to the page's BindingContext, so values and commands flow through bindings rather than through
 * the fields here. The static helpers give captions, frames, entries and pickers one shared look.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Windows.Input;
using ZXing.Net.Mobile.Forms;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using MemberShip.Controls;
using Rg.Plugins.Popup;

namespace MemberShip.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveryRequestPage : ContentPage
    {
        /// <summary>
        /// Shared by the scan link, the address search button and the request button.
        /// </summary>
        private static readonly Color AccentColor = Color.FromHex("#00CCF6");
        /// <summary>
        /// Used for entry placeholders and for the read-only address and time text.
        /// </summary>
        private static readonly Color HintColor = Color.FromHex("#B6B6B6");

        private Grid reqView;
        private CustomEntry receiptNumEntry;
        private CustomEntry txt_DELI_DT;
        /// <summary>
        /// Its frame is the one shown; the frame around the matching date entry is created hidden.
        /// </summary>
        private CustomPicker DeliveryDT_Picker;
        private CustomPicker DeliveryTT_Picker;
        private CustomEntry addrEntry;
        private CustomEntry addr2Entry;

        /// <summary>
        /// Bindings such as RequestModel.ReceiptNum resolve only once a BindingContext with those
        /// members is set; until then the inputs show placeholders.
        /// </summary>
        private void InitializeComponent()
        {
            Title = "배달요청";
            NavigationPage.SetHasNavigationBar(this, true);
            BackgroundColor = Color.White;

            var titleLabel = new Label
            {
                Text = "배달요청",
                Style = (Style)Application.Current.Resources["TOP_Title"],
                VerticalTextAlignment = TextAlignment.Center
            };
            var titleLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { titleLabel }
            };
            NavigationPage.SetTitleView(this, titleLayout);

            var scanLabel = CreateCaption("영수증스캔", LayoutOptions.End);
            scanLabel.TextColor = AccentColor;
            scanLabel.VerticalOptions = LayoutOptions.FillAndExpand;
            var scanTap = new TapGestureRecognizer();
            scanTap.SetBinding(TapGestureRecognizer.CommandProperty, "ScanCommand");
            scanLabel.GestureRecognizers.Add(scanTap);

            receiptNumEntry = CreateEntry("RequestModel.ReceiptNum", "영수증번호입력", Keyboard.Numeric);

            txt_DELI_DT = CreateEntry("RequestModel.DELI_DT", "배송일자", Keyboard.Numeric);
            txt_DELI_DT.MaxLength = 10;
            txt_DELI_DT.Unfocused += txt_DELI_DT_Unfocused;
            var deliveryDateFrame = CreateInputFrame(txt_DELI_DT, new Thickness(5, 0, 5, 0), false);
            deliveryDateFrame.IsVisible = false;

            DeliveryDT_Picker = CreatePicker("배송일자", "DeliveryDates", "Selected_DT", "DeliveryDate_Display");

            var timeEntry = CreateEntry("RequestModel.TT", "배송시간", Keyboard.Numeric);
            timeEntry.TextColor = HintColor;
            timeEntry.MaxLength = 2;
            var timeFrame = CreateInputFrame(timeEntry, new Thickness(5, 0, 5, 0), false);
            timeFrame.IsVisible = false;

            DeliveryTT_Picker = CreatePicker("배송시간", "DeliveryTimes", "Selected_TT", "TT_NM");
            DeliveryTT_Picker.TitleColor = Color.Gray;

            addrEntry = CreateEntry("RequestModel.DELI_ADDR", "배송주소", Keyboard.Default);
            addrEntry.TextColor = HintColor;
            addrEntry.IsReadOnly = true;

            var searchButton = new Button
            {
                WidthRequest = 100,
                BackgroundColor = AccentColor,
                CornerRadius = 0,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                TextColor = Color.White,
                Text = "검색",
                FontSize = PlatformFontSize(18, 14)
            };
            searchButton.SetBinding(Button.CommandProperty, "AddressSearchCommand");

            addr2Entry = CreateEntry("RequestModel.DELI_ADDR_DTL", "나머지주소를 입력해주세요", Keyboard.Text);
            var nameEntry = CreateEntry("RequestModel.DELI_NM", "이름", Keyboard.Text);
            var mobileEntry = CreateEntry("RequestModel.DELI_MOB_NO", "연락처", Keyboard.Telephone);
            var boxEntry = CreateEntry("RequestModel.DELI_BOX_CNT", "박스 수", Keyboard.Numeric);
            var packEntry = CreateEntry("RequestModel.DELI_PACK_CNT", "봉지 수", Keyboard.Numeric);
            var memoEntry = CreateEntry("RequestModel.DELI_MEMO_DTL", "메모를 남겨주세요", Keyboard.Text);

            var form = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(10),
                Children =
                {
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children = { CreateCaption("영수증번호입력", LayoutOptions.Start), scanLabel }
                    },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                            CreateInputFrame(
                                new StackLayout { Orientation = StackOrientation.Horizontal, Children = { receiptNumEntry } },
                                new Thickness(5, 0, 0, 0))
                        }
                    },
                    CreateSpanCaption("배송일자 "),
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children = { deliveryDateFrame, CreatePickerFrame(DeliveryDT_Picker) }
                    },
                    CreateSpanCaption("배송시간 "),
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children = { timeFrame, CreatePickerFrame(DeliveryTT_Picker) }
                    },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children = { CreateCaption("배송주소", LayoutOptions.Start) }
                    },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Vertical,
                        Children =
                        {
                            new StackLayout
                            {
                                Orientation = StackOrientation.Horizontal,
                                Children =
                                {
                                    CreateInputFrame(
                                        new StackLayout { Orientation = StackOrientation.Horizontal, Children = { addrEntry, searchButton } },
                                        new Thickness(5, 0, 0, 0))
                                }
                            },
                            new StackLayout
                            {
                                Children = { CreateInputFrame(addr2Entry, new Thickness(5, 0, 5, 0)) }
                            }
                        }
                    },
                    CreateCaption("고객명", LayoutOptions.Start),
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children = { CreateInputFrame(nameEntry, new Thickness(5, 0, 5, 0)) }
                    },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children = { CreateCaption("연락처", LayoutOptions.Start) }
                    },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                            CreateInputFrame(
                                new StackLayout { Orientation = StackOrientation.Horizontal, Children = { mobileEntry } },
                                new Thickness(5, 0, 0, 0))
                        }
                    },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                            CreateCaption("박스수", LayoutOptions.FillAndExpand),
                            CreateCaption("봉지수", LayoutOptions.FillAndExpand)
                        }
                    },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                            CreateInputFrame(boxEntry, new Thickness(5, 0, 5, 0)),
                            CreateInputFrame(packEntry, new Thickness(5, 0, 5, 0))
                        }
                    },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children = { CreateCaption("요청사항", LayoutOptions.Start) }
                    },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children = { CreateInputFrame(memoEntry, new Thickness(5, 0, 5, 0)) }
                    }
                }
            };

            var formHost = new StackLayout
            {
                Children =
                {
                    new ScrollView { Orientation = ScrollOrientation.Vertical, Content = form }
                }
            };
            Grid.SetRow(formHost, 0);

            var requestButton = new Button
            {
                HeightRequest = 70,
                BackgroundColor = AccentColor,
                CornerRadius = 5,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextColor = Color.White,
                Text = "배송요청",
                FontSize = PlatformFontSize(24, 20)
            };
            requestButton.SetBinding(Button.CommandProperty, "DeliveryRequestCommand");

            var buttonBar = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(5),
                Children = { requestButton }
            };
            Grid.SetRow(buttonBar, 1);

            reqView = new Grid();
            reqView.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            reqView.RowDefinitions.Add(new RowDefinition { Height = new GridLength(70) });
            reqView.Children.Add(formHost);
            reqView.Children.Add(buttonBar);

            var card = new Xamarin.Forms.PancakeView.PancakeView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Background = new SolidColorBrush(Color.White),
                Content = reqView
            };

            Content = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Children =
                {
                    new BoxView
                    {
                        BackgroundColor = Color.FromHex("#E2E2E2"),
                        HeightRequest = 2,
                        VerticalOptions = LayoutOptions.Start,
                        HorizontalOptions = LayoutOptions.FillAndExpand
                    },
                    new BoxView
                    {
                        BackgroundColor = Color.FromHex("#F4F4F4"),
                        HeightRequest = 5,
                        VerticalOptions = LayoutOptions.Start,
                        HorizontalOptions = LayoutOptions.FillAndExpand
                    },
                    card
                }
            };
        }

        private static Label CreateCaption(string text, LayoutOptions horizontalOptions)
        {
            return new Label
            {
                Text = text,
                HorizontalOptions = horizontalOptions,
                FontSize = 14,
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
        }

        private static Label CreateSpanCaption(string text)
        {
            // The Text is null because the FormattedText set next takes over the label's content.
            var label = CreateCaption(null, LayoutOptions.Start);
            label.FormattedText = new FormattedString { Spans = { new Span { Text = text } } };
            return label;
        }

        private static Frame CreateInputFrame(View content, Thickness padding, bool whiteBackground = true)
        {
            var frame = new Frame
            {
                BorderColor = Color.LightGray,
                HeightRequest = 40,
                HasShadow = false,
                Padding = padding,
                CornerRadius = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = content
            };
            // Passing false leaves the default background; the two hidden entry frames do this.
            if (whiteBackground)
                frame.BackgroundColor = Color.White;
            return frame;
        }

        private static Frame CreatePickerFrame(CustomPicker picker)
        {
            return new Frame
            {
                BorderColor = Color.LightGray,
                HeightRequest = 40,
                BackgroundColor = Color.White,
                WidthRequest = 130,
                HasShadow = false,
                Padding = new Thickness(5, 0, 5, 0),
                CornerRadius = 1,
                HorizontalOptions = LayoutOptions.Start,
                Content = picker
            };
        }

        private static CustomEntry CreateEntry(string bindingPath, string placeholder, Keyboard keyboard)
        {
            var entry = new CustomEntry
            {
                BackgroundColor = Color.White,
                Placeholder = placeholder,
                FontSize = 13,
                PlaceholderColor = HintColor,
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Keyboard = keyboard
            };
            // The surrounding Frame draws the border, so the entry's own border is turned off.
            entry.SetValue(CustomEntry.HasBorderProperty, false);
            entry.SetBinding(Entry.TextProperty, bindingPath);
            return entry;
        }

        private static CustomPicker CreatePicker(string title, string itemsPath, string selectedPath, string displayPath)
        {
            var picker = new CustomPicker
            {
                Title = title,
                FontSize = 13,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black,
                WidthRequest = 130,
                HeightRequest = 30,
                BackgroundColor = Color.Transparent
            };
            picker.SetBinding(Picker.ItemsSourceProperty, itemsPath);
            // TwoWay means a user selection writes Selected_DT or Selected_TT back, and setting
            // those properties moves the picker.
            picker.SetBinding(Picker.SelectedItemProperty, selectedPath, BindingMode.TwoWay);
            // Each item is shown by this member, for example TT_NM for the delivery times.
            picker.ItemDisplayBinding = new Binding(displayPath);
            picker.SetValue(CustomPicker.ImageProperty, "ComboArrow");
            return picker;
        }

        private static OnPlatform<double> PlatformFontSize(double iOSSize, double androidSize)
        {
            // For example, PlatformFontSize(24, 20) gives the request button 24 on iOS and 20 on
            // Android.
            var size = new OnPlatform<double>();
            size.Platforms.Add(new On { Platform = new List<string> { Device.iOS }, Value = iOSSize });
            size.Platforms.Add(new On { Platform = new List<string> { Device.Android }, Value = androidSize });
            return size;
        }
    }
}
