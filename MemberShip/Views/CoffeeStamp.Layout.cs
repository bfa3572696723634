/*
 * Builds the coffee-stamp page in code: a scrolling header with the coupon count and buttons, a
 * stamp list bound to SalesEvent_Stamps, and an overlay bound to IsBusy drawn on top of it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MemberShip.Views
{
    public partial class CoffeeStamp : ContentPage
    {
        private Image img_title_bg;
        private Label lbl_EventDate;
        private Label lbl_TitleMsg;
        private Label lbl_CuponCnt;
        private Button btn_CuponReceive;
        private Button btn_MoveToCupon;
        private StackLayout st_Stamp;

        private void InitializeComponent()
        {
            var pageBackground = Color.FromRgb(254, 255, 220);
            var messageColor = Color.FromRgb(129, 119, 222);
            var headingColor = Color.FromRgb(69, 69, 240);
            var buttonColor = Color.FromRgb(117, 129, 240);
            var stampFrameColor = Color.FromRgb(119, 130, 228);

            NavigationPage.SetHasNavigationBar(this, true);
            BackgroundColor = pageBackground;

            var titleLabel = new Label
            {
                Text = "커피 스탬프",
                Style = (Style)Application.Current.Resources["TOP_Title"],
                VerticalTextAlignment = TextAlignment.Center
            };
            var titleView = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            titleView.Children.Add(titleLabel);
            NavigationPage.SetTitleView(this, titleView);

            img_title_bg = new Image
            {
                Source = ImageFromResource("MemberShip.Image.stamp_coffee__bg.png"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Aspect = Aspect.AspectFill
            };

            lbl_EventDate = new Label
            {
                Text = "기간 : 0000-00-00 ~ 0000-00-00",
                TextColor = messageColor,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                IsVisible = false
            };

            lbl_TitleMsg = new Label
            {
                Text = "스탬프가 10개 모이면 커피쿠폰이 1개씩 생겨요!",
                TextColor = messageColor,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };

            var couponIcon = new Image
            {
                Source = ImageFromResource("MemberShip.Image.ico_coffee.png"),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 50,
                Aspect = Aspect.AspectFit,
                BackgroundColor = Color.Transparent
            };

            var couponHeading = new Label
            {
                Text = "나의 쿠폰현황",
                TextColor = headingColor,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontFamily = "GmarketSansBold",
                FontSize = 18,
                Margin = Device.RuntimePlatform == Device.iOS
                    ? new Thickness(-5, 5, 0, 0)
                    : Device.RuntimePlatform == Device.Android
                        ? new Thickness(0, 5, 0, 0)
                        : new Thickness(0)
            };

            var couponHeader = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 5,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 5, 0, 5)
            };
            couponHeader.Children.Add(couponIcon);
            couponHeader.Children.Add(couponHeading);

            var divider = new BoxView
            {
                BackgroundColor = Color.FromRgb(205, 205, 205),
                HeightRequest = 1,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(10, 5, 10, 5)
            };

            lbl_CuponCnt = new Label
            {
                Text = "● 받을 수 있는 쿠폰수 :2개",
                TextColor = buttonColor,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontFamily = "GmarketSansMedium",
                Margin = new Thickness(0),
                FontSize = 15
            };

            btn_CuponReceive = new Button
            {
                Text = "쿠폰받기",
                BackgroundColor = buttonColor,
                TextColor = Color.White,
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                CornerRadius = 15,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 40,
                FontSize = 15,
                FontFamily = "GmarketSansBold",
                WidthRequest = 65
            };
            btn_CuponReceive.Clicked += btn_CuponReceive_Clicked;

            btn_MoveToCupon = new Button
            {
                Text = "쿠폰함",
                BackgroundColor = buttonColor,
                TextColor = Color.White,
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                CornerRadius = 15,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 40,
                FontSize = 15,
                FontFamily = "GmarketSansBold",
                WidthRequest = 55
            };
            btn_MoveToCupon.Clicked += btn_MoveToCupon_Clicked;

            var couponRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            couponRow.Children.Add(lbl_CuponCnt);
            couponRow.Children.Add(btn_CuponReceive);
            couponRow.Children.Add(btn_MoveToCupon);

            var couponRowFrame = new Frame
            {
                BackgroundColor = Color.White,
                CornerRadius = 10,
                Margin = new Thickness(0, 10, 0, 0),
                Padding = new Thickness(0, 10, 0, 10),
                HasShadow = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = couponRow
            };

            var couponPanel = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0
            };
            couponPanel.Children.Add(couponHeader);
            couponPanel.Children.Add(divider);
            couponPanel.Children.Add(couponRowFrame);

            var couponFrame = new Frame
            {
                BackgroundColor = Color.White,
                CornerRadius = 10,
                Margin = new Thickness(10, 10, 10, 0),
                HasShadow = true,
                Padding = new Thickness(5, 10, 5, 10),
                Content = couponPanel
            };

            var headerContent = new StackLayout
            {
                BackgroundColor = Color.Transparent,
                Spacing = 0,
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(0, -130, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            headerContent.Children.Add(lbl_EventDate);
            headerContent.Children.Add(lbl_TitleMsg);
            headerContent.Children.Add(couponFrame);

            var header = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 0),
                Spacing = 0
            };
            RelativeLayout.SetWidthConstraint(header, Constraint.RelativeToParent(parent => parent.Width));
            header.Children.Add(img_title_bg);
            header.Children.Add(headerContent);

            var headerLayout = new RelativeLayout
            {
                BackgroundColor = Color.Transparent
            };
            headerLayout.Children.Add(header, Constraint.Constant(0), Constraint.Constant(0));

            var stampInfo = new Label
            {
                Text = "음료 1잔을 구매하면,스탬프가 1개씩 생겨요!",
                TextColor = messageColor,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontFamily = "GmarketSansMedium"
            };

            var stampHeading = new Label
            {
                Text = "나의 스템프 현황",
                TextColor = headingColor,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontFamily = "GmarketSansBold",
                FontSize = 18,
                Margin = new Thickness(0, 10, 0, 0)
            };

            st_Stamp = new StackLayout
            {
                Spacing = 0,
                Margin = new Thickness(5, 0, 5, 10),
                Orientation = StackOrientation.Vertical,
                BackgroundColor = pageBackground
            };
            st_Stamp.SetBinding(BindableLayout.ItemsSourceProperty, "SalesEvent_Stamps");
            BindableLayout.SetEmptyView(st_Stamp, "등록된 이벤트가 없습니다!");
            BindableLayout.SetItemTemplate(st_Stamp, new DataTemplate(CreateStampTemplate));

            var stampPanel = new StackLayout
            {
                Spacing = 10,
                BackgroundColor = pageBackground
            };
            stampPanel.Children.Add(stampHeading);
            stampPanel.Children.Add(st_Stamp);

            var stampFrame = new Frame
            {
                BorderColor = stampFrameColor,
                CornerRadius = 10,
                BackgroundColor = stampFrameColor,
                Margin = new Thickness(10, 10, 10, 0),
                Padding = new Thickness(5),
                HasShadow = false,
                Content = stampPanel
            };

            var stampSection = new StackLayout
            {
                Margin = new Thickness(0, 20, 0, 20),
                Spacing = 0,
                BackgroundColor = pageBackground
            };
            stampSection.Children.Add(stampInfo);
            stampSection.Children.Add(stampFrame);

            var content = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            content.Children.Add(headerLayout);
            content.Children.Add(stampSection);

            var scroll = new ScrollView
            {
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                Content = content
            };
            AbsoluteLayout.SetLayoutBounds(scroll, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(scroll, AbsoluteLayoutFlags.All);

            var busyIndicator = new ActivityIndicator
            {
                Color = Color.Black,
                IsVisible = true,
                IsRunning = true
            };

            var busyLabel = new Label
            {
                Text = "  잠시만 기다려 주세요!  ",
                HorizontalOptions = LayoutOptions.Center,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Start,
                BackgroundColor = Color.Gray
            };

            var busyPanel = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };
            AbsoluteLayout.SetLayoutBounds(busyPanel, new Rectangle(0.5, 0.5, 0.5, 0.1));
            AbsoluteLayout.SetLayoutFlags(busyPanel, AbsoluteLayoutFlags.All);
            busyPanel.Children.Add(busyIndicator);
            busyPanel.Children.Add(busyLabel);

            var busyOverlay = new AbsoluteLayout
            {
                BackgroundColor = Color.FromRgba(0, 0, 0, 34)
            };
            AbsoluteLayout.SetLayoutBounds(busyOverlay, new Rectangle(0.5, 0.5, 1, 1));
            AbsoluteLayout.SetLayoutFlags(busyOverlay, AbsoluteLayoutFlags.All);
            busyOverlay.SetBinding(IsVisibleProperty, "IsBusy");
            busyOverlay.Children.Add(busyPanel);

            var root = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            root.Children.Add(scroll);
            root.Children.Add(busyOverlay);

            Content = root;
        }

        private static ImageSource ImageFromResource(string source)
        {
            var extension = new ImageResourceExtension { Source = source };
            // Invokes the XAML markup extension from code to turn an embedded resource name into
            // an ImageSource.
            return (ImageSource)((IMarkupExtension)extension).ProvideValue(null);
        }
    }
}
