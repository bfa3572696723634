/*
 * Attaches to a SearchBar and runs the bar's own SearchCommand with the new text on every text
 * change, not only on submit.
 */
using Xamarin.Forms;

namespace MemberShip.Behavior
{
    public class TextChangedBehavior : Behavior<SearchBar>
    {
        protected override void OnAttachedTo(SearchBar bindable)
        {
            base.OnAttachedTo(bindable);

            bindable.TextChanged += Bindable_TextChanged;
        }

        protected override void OnDetachingFrom(SearchBar bindable)
        {
            base.OnDetachingFrom(bindable);

            // Unsubscribing on detach stops the handler from firing for a bar the behavior was
            // removed from.
            bindable.TextChanged -= Bindable_TextChanged;
        }

        /// <summary>
        /// If no SearchCommand is bound, the null-conditional call makes the text change a no-op.
        /// </summary>
        private void Bindable_TextChanged(object sender, TextChangedEventArgs e)
        {
            // 입력받을 때마다 검색 명령을 실행
            ((SearchBar)sender).SearchCommand?.Execute(e.NewTextValue);
        }
    }
}
