/*
 * Shows the notice page: the constructor binds a NoticePageModel and logs a menu click, and each
 * appearance asks that model to load board data.
 */
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using MemberShip.Data;
using MemberShip.ViewModel;

namespace MemberShip.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NoticePage : ContentPage
	{
		public NoticePage(bool isExpanded=false)
		{
			InitializeComponent ();
			// OnAppearing casts BindingContext back to NoticePageModel, so it must stay that type.
			BindingContext = new NoticePageModel(isExpanded);
			On<iOS>().SetUseSafeArea(true);
			Helper.Insert_MenuClick_History(new DTO_MenuClick_History
			{
				PageNM_Eng = "NoticePage",
				PageNM_Kor = "공지사항"
			});
		}

		/// <summary>
		/// Runs on every appearance, so board data reloads whenever the page returns to view.
		/// </summary>
		protected override void OnAppearing()
		{
			base.OnAppearing();
			(BindingContext as NoticePageModel).GetBoardData();
		}

    }
}
