/*
 * Builds the data template MainPage uses for event cards, so each item appears as an image-only
 * card. The image's height and source are bound to the item's ImgReSizeHeight and ImgUrl. Tapping
 * the image calls Event_CardView_Tapped with the item itself as the command parameter. The image
 * sits in a single-cell Grid inside a StackLayout inside a ContentView.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace MemberShip.Views
{
    public partial class MainPage : ContentPage
    {
        DataTemplate CreateEventCardTemplate()
        {
            // The factory lambda runs once per item the template renders, so every card gets its
            // own image and tap recognizer.
            return new DataTemplate(() =>
            {
                // DownsampleToViewSize decodes the picture at the view's size rather than full
                // resolution. The negative top margin pulls the image up ten units.
                var cardImage = new CachedImage
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    DownsampleToViewSize = true,
                    Margin = new Thickness(0, -10, 0, 0)
                };
                Grid.SetColumn(cardImage, 0);
                Grid.SetRow(cardImage, 0);
                // The height comes from the bound item, not from the image's own proportions.
                cardImage.SetBinding(VisualElement.HeightRequestProperty, new Binding("ImgReSizeHeight"));
                cardImage.SetBinding(CachedImage.SourceProperty, new Binding("ImgUrl"));

                var cardTap = new TapGestureRecognizer();
                cardTap.Tapped += Event_CardView_Tapped;
                // A "." Binding binds to the BindingContext itself, so the tap handler receives
                // the whole card item as its CommandParameter rather than one property.
                cardTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                cardImage.GestureRecognizers.Add(cardTap);

                return new ContentView
                {
                    Content = new StackLayout
                    {
                        Spacing = 0,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Children =
                        {
                            new Grid
                            {
                                // Zero spacing keeps the lone image flush with the card's edges.
                                RowSpacing = 0,
                                ColumnSpacing = 0,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                VerticalOptions = LayoutOptions.FillAndExpand,
                                Children =
                                {
                                    cardImage
                                }
                            }
                        }
                    }
                };
            });
        }
    }
}
