/*
 * Extends Xamarin.Forms INavigation so that a page is pushed only when the top of the navigation
 * or modal stack is not already a page of the same runtime type, and adds pops without animation,
 * one of them only when the top page's type matches. HttpMethod wraps four fixed verb strings that
 * ToString returns.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MemberShip.Util
{
    public static class NavigationExtensions
    {
        public static void PushModalSingles(this INavigation nav, Page page, bool animated = false)
        {
            // Compares only runtime types, so the push is skipped even when the top modal is a
            // different instance of the same class. The push is not awaited.
            if (nav.ModalStack.Count == 0 || nav.ModalStack.Last().GetType() != page.GetType())
                nav.PushModalAsync(page, animated);
        }

        public static async Task PushModalAsyncSingle(this INavigation nav, Page page, bool animated = false)
        {
            if (nav.ModalStack.Count == 0 || nav.ModalStack.Last().GetType() != page.GetType())
                await nav.PushModalAsync(page, animated);
        }

        public static async Task PushAsyncSingle(this INavigation nav, Page page, bool animated = false)
        {
            if (nav.NavigationStack.Count == 0 || nav.NavigationStack.Last().GetType() != page.GetType())
                await nav.PushAsync(page, animated);
        }

        /// <summary>
        /// 같은 페이지 체크 후 노출
        /// </summary>
        /// <param name="nav"></param>
        /// <param name="page"></param>
        /// <param name="animated"></param>
        public static async void PushAsync(this INavigation nav, Page page, bool animated = false)
        {
            // View models reach this extension by static call syntax, because INavigation's own
            // PushAsync(Page, bool) wins over an extension on instance calls. For the same reason
            // the inner calls go to INavigation, not back here. Being async void, it cannot be
            // awaited.
            if (nav.NavigationStack.LastOrDefault() == null)
                await nav.PushAsync(page, animated);
            else if (nav.NavigationStack.Last().GetType() != page.GetType())
                await nav.PushAsync(page, animated);
        }

        public static void PopAsync(this INavigation nav)
        {
            nav.PopAsync(false);
        }

        public static void PopToRootAsync(this INavigation nav)
        {
            nav.PopToRootAsync(false);
        }


        public static void PopAsync(this INavigation nav, Page page)
        {
            try
            {
                // Last throws on an empty stack, and the catch turns that into no pop.
                if (nav.NavigationStack.Last().GetType() == page.GetType())
                    nav.PopAsync(false);
                    
            }
            catch
            {

            }
        }
    }

    class HttpMethod
    {
        private string method;

        public HttpMethod(string method)
        {
            this.method = method;
        }

        public override string ToString()
        {
            return method;
        }

        public static readonly HttpMethod GET = new HttpMethod("GET");
        public static readonly HttpMethod POST = new HttpMethod("POST");
        public static readonly HttpMethod PUT = new HttpMethod("PUT");
        public static readonly HttpMethod DELETE = new HttpMethod("DELETE");
    }
}
