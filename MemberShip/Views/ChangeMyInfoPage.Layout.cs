/*
 * Builds the change-my-info page in code rather than XAML: a scrollable form over a fixed 70-unit
 * save bar, with every entry, checkbox and button bound by path to the page's BindingContext.
 * Three helpers build the repeated labels, bordered frames and borderless entries. A few controls
 * are kept in fields, the rest stay local. A grid column converter sits alongside.
 */
using MemberShip.Controls;
using MemberShip.ViewModel;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MemberShip.Views
{
    public partial class ChangeMyInfoPage : ContentPage
    {
        private CustomEntry txt_Birth;
        /// <summary>
        /// Its frame starts hidden, so only txt_Birth is shown at first. Picked dates go to
        /// pic_Birth_DateSelected.
        /// </summary>
        private DatePicker pic_Birth;
        private CustomEntry handphoneEntry;
        private CheckBox privateCheckBox;
        private CheckBox buisnessCheckBox;
        private CustomEntry cashEntry;
        private Label lbl_StoreNM;
        /// <summary>
        /// Starts hidden. SelectedItem is two-way bound, so a pick writes SelectedStore back, which
        /// lbl_StoreNM then displays by name.
        /// </summary>
        private CustomPicker storePicker;
        private Grid joinView;

        private void InitializeComponent()
        {
            var inputGray = Color.FromHex("#B6B6B6");
            var accentBlue = Color.FromHex("#416ACF");

            Title = "내정보변경하기";
            NavigationPage.SetHasNavigationBar(this, true);
            BackgroundColor = Color.White;

            var titleLabel = new Label
            {
                Text = "내정보변경하기",
                Style = (Style)Application.Current.Resources["TOP_Title"],
                VerticalTextAlignment = TextAlignment.Center
            };
            NavigationPage.SetTitleView(this, new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { titleLabel }
            });

            // Member number
            var memberNoEntry = CreateInputEntry("ReqCustomer.MSHP_NO", "아이디", inputGray);
            memberNoEntry.Keyboard = Keyboard.Text;
            memberNoEntry.IsReadOnly = true;

            // Name
            var nameEntry = CreateInputEntry("ReqCustomer.MSHP_NM", "이름", Color.Black);
            nameEntry.Keyboard = Keyboard.Text;

            // Birth date
            var birthLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                FontSize = 14,
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "생년월일(선택사항) " },
                        new Span { Text = "예시)1995년1월1일: 19950101", TextColor = Color.LightGray }
                    }
                }
            };

            txt_Birth = CreateInputEntry("ReqCustomer.BIRTHDAY", "19950101", Color.Black);
            txt_Birth.Keyboard = Keyboard.Numeric;
            txt_Birth.MaxLength = 8;

            pic_Birth = new DatePicker
            {
                Format = "yyyy-MM-dd",
                BackgroundColor = Color.White,
                TextColor = Color.Black,
                FontSize = 13
            };
            pic_Birth.DateSelected += pic_Birth_DateSelected;

            var birthPickerFrame = CreateInputFrame(new Thickness(2), pic_Birth);
            birthPickerFrame.IsVisible = false;

            // Address
            var addressEntry = CreateInputEntry("Address", "주소", inputGray);
            addressEntry.IsReadOnly = true;

            var addressSearchButton = new Button
            {
                WidthRequest = 100,
                BackgroundColor = accentBlue,
                CornerRadius = 0,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                TextColor = Color.White,
                Text = "주소검색",
                FontSize = PlatformFontSize(18, 14)
            };
            addressSearchButton.SetBinding(Button.CommandProperty, "AddressSearchCommand");

            var addressGrid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(100) }
                }
            };
            addressGrid.Children.Add(addressEntry, 0, 0);
            addressGrid.Children.Add(addressSearchButton, 1, 0);

            var detailAddressEntry = CreateInputEntry("ReqCustomer.DTL_ADDR", "나머지주소", Color.Black);
            detailAddressEntry.Keyboard = Keyboard.Text;

            // Text message consent
            var smsCheckBox = new CheckBox();
            smsCheckBox.SetBinding(CheckBox.IsCheckedProperty, "IsSMSRcv");

            var smsLabel = new Label
            {
                Text = "문자수신여부",
                Margin = Device.RuntimePlatform == Device.iOS ? new Thickness(-15, 0, 0, 0) : new Thickness(0),
                HorizontalOptions = LayoutOptions.Start,
                FontSize = 13,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };

            // Mobile phone
            handphoneEntry = CreateInputEntry("ReqCustomer.MOB_NO", "휴대폰번호", inputGray);
            handphoneEntry.Keyboard = Keyboard.Telephone;
            handphoneEntry.IsReadOnly = true;

            // Cash receipt
            privateCheckBox = new CheckBox
            {
                WidthRequest = 25,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Color = accentBlue
            };
            privateCheckBox.SetBinding(CheckBox.IsCheckedProperty, "IsPrivate");

            buisnessCheckBox = new CheckBox
            {
                WidthRequest = 25,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Color = accentBlue
            };

            cashEntry = CreateInputEntry("ReqCustomer.CASH_BILL_SCPOS_NO", "현금영수증", Color.Black);
            cashEntry.Keyboard = Keyboard.Numeric;

            // Favourite store
            lbl_StoreNM = new Label
            {
                TextColor = Color.Black,
                FontSize = 14,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start
            };
            lbl_StoreNM.SetBinding(Label.TextProperty, "SelectedStore.store_name");
            var storeTap = new TapGestureRecognizer();
            storeTap.SetBinding(TapGestureRecognizer.CommandProperty, "StorePickerCommand");
            lbl_StoreNM.GestureRecognizers.Add(storeTap);

            storePicker = new CustomPicker
            {
                Title = "매장선택",
                FontSize = 13,
                ItemDisplayBinding = new Binding("store_name"),
                TextColor = Color.Black,
                WidthRequest = 130,
                HeightRequest = 30,
                BackgroundColor = Color.Transparent,
                IsVisible = false
            };
            storePicker.SetBinding(Picker.ItemsSourceProperty, "MasterStoreList");
            storePicker.SetBinding(Picker.SelectedItemProperty, "SelectedStore", BindingMode.TwoWay);
            storePicker.SetValue(CustomPicker.ImageProperty, "ComboArrow");

            // Terms and withdrawal
            var terms1Button = new Button
            {
                Text = "이용약관 보기",
                FontSize = 12,
                BackgroundColor = Color.LightGray,
                Padding = new Thickness(10, 0, 10, 0),
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            terms1Button.SetBinding(Button.CommandProperty, "ShowTerms1Command");

            var terms2Button = new Button
            {
                Text = "제3자 정보제공 약관보기",
                FontSize = 12,
                BackgroundColor = Color.LightGray,
                Padding = new Thickness(10, 0, 10, 0),
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            terms2Button.SetBinding(Button.CommandProperty, "ShowTerms2Command");

            var withdrawalButton = new Button
            {
                Text = "탈퇴하기",
                FontSize = 14,
                BackgroundColor = Color.FromHex("#FF4448"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                TextColor = Color.White,
                Margin = new Thickness(20, 0, 0, 0),
                Padding = new Thickness(10, 0, 10, 0)
            };
            withdrawalButton.SetBinding(Button.CommandProperty, "WithdrawalCommand");

            var formLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(10),
                Children =
                {
                    CreateFieldLabel("회원번호", 14),
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children = { CreateInputFrame(new Thickness(5, 0, 5, 0), memberNoEntry) }
                    },
                    CreateFieldLabel("이름", 14),
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children = { CreateInputFrame(new Thickness(5, 0, 5, 0), nameEntry) }
                    },
                    birthLabel,
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                            CreateInputFrame(new Thickness(0, 0, 5, 0), txt_Birth),
                            birthPickerFrame
                        }
                    },
                    CreateFieldLabel("주소", 14),
                    new StackLayout
                    {
                        Orientation = StackOrientation.Vertical,
                        Children =
                        {
                            new StackLayout
                            {
                                Orientation = StackOrientation.Horizontal,
                                Children = { CreateInputFrame(new Thickness(5, 0, 0, 0), addressGrid) }
                            },
                            new StackLayout
                            {
                                Children = { CreateInputFrame(new Thickness(5, 0, 5, 0), detailAddressEntry) }
                            }
                        }
                    },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Vertical,
                        Children =
                        {
                            new StackLayout
                            {
                                Orientation = StackOrientation.Horizontal,
                                Children = { smsCheckBox, smsLabel }
                            }
                        }
                    },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children = { CreateFieldLabel("휴대폰번호", 14) }
                    },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                            CreateInputFrame(new Thickness(5, 0, 0, 0), new StackLayout
                            {
                                Orientation = StackOrientation.Horizontal,
                                Children = { handphoneEntry }
                            })
                        }
                    },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                            CreateFieldLabel("현금영수증", 14),
                            CreateFieldLabel("(전화번호/사업자번호)", 12),
                            privateCheckBox,
                            CreateFieldLabel("개인", 14),
                            buisnessCheckBox,
                            CreateFieldLabel("사업자", 14)
                        }
                    },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children = { CreateInputFrame(new Thickness(5, 0, 5, 0), cashEntry) }
                    },
                    CreateFieldLabel("단골매장", 14),
                    new StackLayout
                    {
                        Orientation = StackOrientation.Vertical,
                        Children =
                        {
                            CreateInputFrame(new Thickness(5, 0, 5, 0), lbl_StoreNM),
                            storePicker,
                            new StackLayout
                            {
                                Orientation = StackOrientation.Horizontal,
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                HorizontalOptions = LayoutOptions.Start,
                                Children = { terms1Button, terms2Button, withdrawalButton }
                            }
                        }
                    }
                }
            };

            var saveButton = new Button
            {
                HeightRequest = 70,
                BackgroundColor = accentBlue,
                CornerRadius = 5,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextColor = Color.White,
                Text = "수정하기",
                FontSize = PlatformFontSize(24, 20)
            };
            saveButton.SetBinding(Button.CommandProperty, "ChangeMyInfoCommand");

            var bottomBar = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(5),
                Children = { saveButton }
            };

            joinView = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = new GridLength(70) }
                }
            };
            joinView.Children.Add(new StackLayout
            {
                Children =
                {
                    new ScrollView
                    {
                        Orientation = ScrollOrientation.Vertical,
                        Content = formLayout
                    }
                }
            }, 0, 0);
            joinView.Children.Add(bottomBar, 0, 1);

            Content = new Xamarin.Forms.PancakeView.PancakeView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Background = new SolidColorBrush(Color.White),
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
                        joinView
                    }
                }
            };
        }

        private static Label CreateFieldLabel(string text, double fontSize)
        {
            return new Label
            {
                Text = text,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = fontSize,
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
        }

        private static Frame CreateInputFrame(Thickness padding, View content)
        {
            return new Frame
            {
                BorderColor = Color.LightGray,
                HeightRequest = 40,
                HasShadow = false,
                Padding = padding,
                CornerRadius = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                Content = content
            };
        }

        private static CustomEntry CreateInputEntry(string bindingPath, string placeholder, Color textColor)
        {
            var entry = new CustomEntry
            {
                Placeholder = placeholder,
                FontSize = 13,
                PlaceholderColor = Color.FromHex("#B6B6B6"),
                TextColor = textColor,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // The border is turned off here because CreateInputFrame supplies the visible outline.
            entry.SetValue(CustomEntry.HasBorderProperty, false);
            entry.SetBinding(Entry.TextProperty, bindingPath);
            return entry;
        }

        /// <summary>
        /// Returns 0 on any platform other than iOS or Android.
        /// </summary>
        private static double PlatformFontSize(double iOS, double android)
        {
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    return iOS;
                case Device.Android:
                    return android;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Runs the address search when the text changes to exactly four characters. For example,
        /// "123" to "1234" triggers it, but "1234" to "12345" does not. Both old and new text must
        /// be non-null.
        /// </summary>
        async void Handle_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Assumes the BindingContext is a ChangeMyInfoPageModel.
            ChangeMyInfoPageModel viewModel = this.BindingContext as ChangeMyInfoPageModel;

            if (e != null && e.OldTextValue != null && e.NewTextValue != null)
            {
                if (e.OldTextValue != e.NewTextValue && e.NewTextValue.Length == 4 && viewModel.AddressSearchCommand.CanExecute(null))
                    viewModel.AddressSearchCommand.Execute(null);
            }
        }
    }

    /// <summary>
    /// The Grid passed as the parameter must have at least two columns. The return value is always
    /// 0; resizing the columns is the real effect.
    /// </summary>
    public class SelectGridColumnConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var grid = (Grid)parameter;

            // A bool true gives "True", which lowercases to match. At 1 : 0.3 stars, the second
            // column gets about 23% of the width.
            if (value != null && value.ToString().ToLower() == "true")
            {
                grid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
                grid.ColumnDefinitions[1].Width = new GridLength(0.3, GridUnitType.Star);
                return 0;
            }
            else
            {
                grid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
                // Any other value, including null, collapses the second column.
                grid.ColumnDefinitions[1].Width = new GridLength(0, GridUnitType.Star);
                return 0;
            }

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
