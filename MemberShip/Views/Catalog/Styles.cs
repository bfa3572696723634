/*
 * Builds a horizontal row of two rounded buttons, one bound to FilterCommand and one to
 * SortCommand, each holding an icon label beside a text label. LoadDataTemplate assembles the tree
 * and calls the two label helpers. Every style, font and icon string comes through FindResource,
 * which searches parentValues in order and then the application's resources. A missing key throws,
 * so each key used must be defined in one of those places before the template is loaded.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Syncfusion.XForms.Border;
using Syncfusion.XForms.Buttons;

namespace Membership.Views.Catalog {
    public partial class Styles : global::Xamarin.Forms.ResourceDictionary {

        private sealed partial class aq {

            internal object LoadDataTemplate() {
                StackLayout root = new StackLayout {
                    HorizontalOptions = LayoutOptions.End,
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 8d,
                    VerticalOptions = LayoutOptions.Center
                };
                // Unlike the one-time FindResource lookups, a dynamic resource keeps the
                // background in step if "Gray-White" is later replaced.
                root.SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray-White");

                SfButton filterButton = new SfButton {
                    Margin = new Thickness(0d),
                    HeightRequest = 32d
                };
                filterButton.SetValue(SfButton.PaddingProperty, new Thickness(0d));
                filterButton.SetBinding(SfButton.CommandProperty, new Binding("FilterCommand"));
                // The corner radius is set through SfBorder's bindable property, with a value of 4
                // on every side.
                filterButton.SetValue(SfBorder.CornerRadiusProperty, new Thickness(4d));
                // The style is assigned after the local values, and locally set values outrank
                // style setters, so the zero margin, zero padding and 32 height set above are
                // kept.
                filterButton.Style = (Style)FindResource("SfButtonStyle");

                StackLayout filterContent = new StackLayout {
                    Padding = new Thickness(8d, 5d, 8d, 6d),
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 8d,
                    VerticalOptions = LayoutOptions.Center
                };
                filterContent.Children.Add(CreateIconLabel("Filter"));
                Label filterLabel = CreateTextLabel("Filter");
                // Only the filter text is centred vertically; the sort text keeps whatever
                // alignment its style gives.
                filterLabel.VerticalTextAlignment = TextAlignment.Center;
                filterContent.Children.Add(filterLabel);
                filterButton.SetValue(SfButton.ContentProperty, filterContent);
                root.Children.Add(filterButton);

                // No margin, height or padding is set here, so the sort button takes them from
                // SfButtonStyle or the defaults.
                SfButton sortButton = new SfButton();
                sortButton.SetBinding(SfButton.CommandProperty, new Binding("SortCommand"));
                sortButton.SetValue(SfBorder.CornerRadiusProperty, new Thickness(4d));
                sortButton.Style = (Style)FindResource("SfButtonStyle");

                StackLayout sortContent = new StackLayout {
                    Padding = new Thickness(8d, 5d, 8d, 6d),
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 8d
                };
                sortContent.Children.Add(CreateIconLabel("Sort"));
                sortContent.Children.Add(CreateTextLabel("Sorting"));
                sortButton.SetValue(SfButton.ContentProperty, sortContent);
                root.Children.Add(sortButton);

                return root;
            }

            private Label CreateIconLabel(string iconKey) {
                Label label = new Label {
                    FontFamily = (string)FindResource("FontIcons"),
                    FontSize = 18d
                };
                label.Style = (Style)FindResource("OptionButtonLabelStyle");
                // The key is looked up rather than shown. CreateIconLabel("Filter") displays the
                // string stored under "Filter", while CreateTextLabel("Filter") displays the
                // literal word.
                label.Text = (string)FindResource(iconKey);
                label.VerticalTextAlignment = TextAlignment.End;
                return label;
            }

            private Label CreateTextLabel(string text) {
                Label label = new Label {
                    FontFamily = (string)FindResource("Montserrat-SemiBold")
                };
                label.Style = (Style)FindResource("OptionButtonLabelStyle");
                label.Text = text;
                return label;
            }

            private object FindResource(string key) {
                // The first match wins, so earlier entries shadow later ones and the application.
                // An entry is skipped if it is neither a dictionary nor a provider whose resources
                // were created.
                foreach (object parent in parentValues) {
                    ResourceDictionary resources = parent as ResourceDictionary;
                    if (resources == null && parent is IResourcesProvider provider && provider.IsResourcesCreated) {
                        resources = provider.Resources;
                    }
                    if (resources != null && resources.TryGetValue(key, out object value)) {
                        return value;
                    }
                }
                if (Application.Current != null && Application.Current.Resources != null
                    && Application.Current.Resources.TryGetValue(key, out object appValue)) {
                    return appValue;
                }
                // The casts at the call sites also throw if a found value is not a string or a
                // Style.
                throw new KeyNotFoundException("StaticResource not found for key " + key);
            }
        }
    }
}
