/*
 * Builds the member page's whole visual tree in code: a custom title view, two thin top bars, then
 * a grid holding a greeting, three point rows, a gap and a scrolling menu. Every dynamic value is
 * a binding path with no source set here, so names, point figures, row visibility and tap commands
 * all resolve against whatever BindingContext the page receives. The helper methods each return
 * one self-contained row that the builder adds in order. Menu rows and their separators can be
 * hidden together through shared Customer flag paths.
 */
using System.Net.Http;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using MemberShip;
using MemberShip.Model;
using Xamarin.Forms.Internals;

namespace MemberShip.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyPage : ContentPage
    {
        /// <summary>
        /// AccentColor is shared by the member name and the current-point value; SeparatorColor by
        /// the grid gap and every menu separator.
        /// </summary>
        private static readonly Color AccentColor = Color.FromRgb(65, 106, 207);
        private static readonly Color SeparatorColor = Color.FromRgb(246, 246, 246);

        /// <summary>
        /// Assigns Content only after the tree is complete.
        /// </summary>
        private void InitializeComponent()
        {
            Title = "마이페이지";
            NavigationPage.SetHasNavigationBar(this, true);
            BackgroundColor = Color.White;

            var titleView = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            titleView.Children.Add(new Label
            {
                Text = "마이페이지",
                Style = (Style)Application.Current.Resources["TOP_Title"],
                VerticalTextAlignment = TextAlignment.Center
            });
            NavigationPage.SetTitleView(this, titleView);

            var root = new StackLayout { Spacing = 0 };

            root.Children.Add(new BoxView
            {
                BackgroundColor = Color.FromRgb(226, 226, 226),
                HeightRequest = 2,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand
            });
            root.Children.Add(new BoxView
            {
                BackgroundColor = Color.FromRgb(244, 244, 244),
                HeightRequest = 5,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand
            });

            var grid = new Grid
            {
                Padding = new Thickness(0, 10, 0, 10),
                BackgroundColor = Color.White
            };
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(60) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var greeting = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Start,
                Padding = new Thickness(20, 20, 20, 0),
                Orientation = StackOrientation.Horizontal
            };
            Grid.SetRow(greeting, 0);
            var nameLabel = new Label
            {
                TextColor = AccentColor,
                FontSize = 25,
                VerticalTextAlignment = TextAlignment.End,
                FontFamily = "GmarketSansBold"
            };
            nameLabel.SetBinding(Label.TextProperty, new Binding("Customer.MSHP_NM", stringFormat: "{0}님"));
            greeting.Children.Add(nameLabel);
            greeting.Children.Add(new Label
            {
                Text = "안녕하세요.",
                TextColor = Color.Black,
                FontSize = 16,
                Opacity = 0.8,
                VerticalTextAlignment = TextAlignment.End
            });
            grid.Children.Add(greeting);

            grid.Children.Add(CreatePointRow(1, "현재포인트", 19, Color.Black, "PointScore.SAVE_PNT", 25, AccentColor));
            grid.Children.Add(CreatePointRow(2, "가용포인트", 16, Color.DarkGray, "PointScore.AVB_PNT", 20, Color.Black));
            grid.Children.Add(CreatePointRow(3, "올해 소멸 예정 포인트", 16, Color.DarkGray, "PointScore.DIS_PNT", 20, Color.Black));

            var gap = new BoxView
            {
                Color = SeparatorColor,
                HeightRequest = 20
            };
            Grid.SetRow(gap, 5);
            grid.Children.Add(gap);

            var scrollView = new ScrollView();
            Grid.SetRow(scrollView, 6);

            var menu = new StackLayout();
            menu.Children.Add(CreateMenuRow("ModifyMyInfoCommand", "MemberShip.Image.ico_mypage1.png", " 내정보 수정하기"));
            menu.Children.Add(CreateSeparator());
            menu.Children.Add(CreateMenuRow("PointListCommand", "MemberShip.Image.ico_mypage2.png", " 포인트내역"));
            menu.Children.Add(CreateSeparator("Customer.delivery_kbn"));
            menu.Children.Add(CreateMenuRow("DeliveryListCommand", "MemberShip.Image.ico_mypage3.png", " 배달 접수내역", "Customer.delivery_kbn"));
            menu.Children.Add(CreateSeparator());
            menu.Children.Add(CreateMenuRow("ChangePasswordCommand", "MemberShip.Image.ico_mypage4.png", " 비밀번호 변경하기"));
            menu.Children.Add(CreateSeparator("Customer.notice_kbn"));
            menu.Children.Add(CreateMenuRow("NoticeCommand", "MemberShip.Image.ico_mypage5.png", " 공지사항", "Customer.notice_kbn"));
            menu.Children.Add(CreateSeparator("Customer.event_kbn"));
            menu.Children.Add(CreateMenuRow("EventCommand", "MemberShip.Image.ico_mypage5.png", " 이벤트", "Customer.event_kbn"));
            menu.Children.Add(CreateSeparator("Customer.my_question_kbn"));
            menu.Children.Add(CreateMenuRow("QuestionCommand", "MemberShip.Image.ico_mypage5.png", " 나의 질문", "Customer.my_question_kbn"));
            menu.Children.Add(CreateSeparator("Customer.faq_kbn"));
            menu.Children.Add(CreateMenuRow("FaqCommand", "MemberShip.Image.ico_mypage5.png", " 자주하는 질문", "Customer.faq_kbn"));
            menu.Children.Add(CreateSeparator());
            menu.Children.Add(CreateMenuRow("LogoutCommand", "MemberShip.Image.ico_mypage6.png", " 로그아웃"));
            menu.Children.Add(CreateSeparator());

            scrollView.Content = menu;
            grid.Children.Add(scrollView);
            root.Children.Add(grid);

            Content = root;
        }

        /// <summary>
        /// Puts the row into grid row `row` itself, so the caller only adds it to the grid.
        /// </summary>
        private static StackLayout CreatePointRow(int row, string caption, double captionSize, Color captionColor,
            string valuePath, double valueSize, Color valueColor)
        {
            var layout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(20, 0, 20, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(layout, row);

            layout.Children.Add(new Label
            {
                Text = caption,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = captionSize,
                TextColor = captionColor,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            });

            // EndAndExpand takes the leftover width, pushing the value to the right edge opposite
            // the caption.
            var value = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                FontSize = valueSize,
                TextColor = valueColor,
                FontFamily = "SCDream6",
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            // With a numeric source, "{0:N0}p" groups digits and drops decimals, e.g. 12345 shows
            // as "12,345p" under a comma-grouping culture.
            value.SetBinding(Label.TextProperty, new Binding(valuePath, stringFormat: "{0:N0}p"));
            layout.Children.Add(value);

            return layout;
        }

        /// <summary>
        /// With visiblePath null the row is always visible; otherwise IsVisible follows that path.
        /// </summary>
        private static StackLayout CreateMenuRow(string commandPath, string iconResource, string text, string visiblePath = null)
        {
            var layout = new StackLayout
            {
                HeightRequest = 40,
                Orientation = StackOrientation.Horizontal
            };
            if (visiblePath != null)
                layout.SetBinding(VisualElement.IsVisibleProperty, new Binding(visiblePath));

            var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            // The command is looked up by its path name on the binding context, so a tap does
            // nothing if that property is absent or null.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath));
            layout.GestureRecognizers.Add(tap);

            layout.Children.Add(new Image
            {
                Source = (ImageSource)new ImageResourceExtension { Source = iconResource }.ProvideValue(null),
                HeightRequest = 25,
                WidthRequest = 25,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(15, 0, 0, 0)
            });

            layout.Children.Add(new Label
            {
                Text = text,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 20,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black
            });

            layout.Children.Add(new Label
            {
                Text = "〉",
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 20,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.DarkGray,
                Margin = new Thickness(0, 0, 15, 0)
            });

            return layout;
        }

        private static BoxView CreateSeparator(string visiblePath = null)
        {
            var separator = new BoxView
            {
                Color = SeparatorColor,
                HeightRequest = 2
            };
            // Separators before optional rows take the same path as the row, so hiding a row also
            // removes its dividing line.
            if (visiblePath != null)
                separator.SetBinding(VisualElement.IsVisibleProperty, new Binding(visiblePath));
            return separator;
        }
    }
}
