/*
 * Lets the user pick a year (last year or this year) and a month, then reports the choice as a
 * yyyyMM01 string through OnSelectDate. Both lists are bound through BindingContext, and each
 * item's IsVisible flag marks the selected row. ListView_ItemSelected keeps that flag in step as
 * the selection changes. The constructor taking a date preselects from it. Back and Cancel close
 * the popup without raising the event.
 */
namespace MemberShip.Popups {
	using MemberShip.Data;
	using MemberShip.IF;
	using MemberShip.IF.Entity;
	using MemberShip.Util;
	using System;
	using System.Collections.Generic;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;
	
	
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PrevPointInfoPopup : Rg.Plugins.Popup.Pages.PopupPage {
		
		/// <summary>
		/// Always two entries: last year at index 0, this year at index 1.
		/// </summary>
		public List<YearModel> YearList { get; set; }


		/// <summary>
		/// Twelve entries with idx "1" to "12", no leading zero.
		/// </summary>
		public List<MonthModel> MonthList { get; set; }

		/// <summary>
		/// Defaults to this year and January, and records a menu-click history entry.
		/// </summary>
		public PrevPointInfoPopup() {
			InitializeComponent();

			YearList = new List<YearModel>();
			YearList.Add(new YearModel { idx = DateTime.Now.AddYears(-1).Year.ToString(), IsVisible = false });
			YearList.Add(new YearModel { idx = DateTime.Now.Year.ToString(), IsVisible = true });
			yearlist.SelectedItem = YearList[1];

			MonthList = new List<MonthModel>();
			for(var i = 1; i < 13; i++) {
				if (i == 1) {
					MonthList.Add(new MonthModel { idx = i.ToString(), IsVisible = true });
				} else {
					MonthList.Add(new MonthModel { idx = i.ToString(), IsVisible = false });
				}
			}
			monthlist.SelectedItem = MonthList[0];

			CloseWhenBackgroundIsClicked = false;
			BindingContext = this;

			Helper.Insert_MenuClick_History(new DTO_MenuClick_History() { PageNM_Eng = "PrevPointInfoPopup", PageNM_Kor = "포인트기간선택" });
		}

		/// <summary>
		/// Reads the year from the first four characters and the month from the next two, e.g.
		/// "20230515". A year equal to last year selects index 0; any other year falls back to this
		/// year.
		/// </summary>
		public PrevPointInfoPopup(string _std_Date) {
			InitializeComponent();

			var sDate = _std_Date; 


			YearList = new List<YearModel>();
			MonthList = new List<MonthModel>();

			if(!string.IsNullOrEmpty(sDate) && sDate.Length > 7) {
				var _year = sDate.Substring(0, 4);
				if(_year == DateTime.Now.AddYears(-1).Year.ToString()) {
					YearList.Add(new YearModel { idx = DateTime.Now.AddYears(-1).Year.ToString(), IsVisible = true });
					YearList.Add(new YearModel { idx = DateTime.Now.Year.ToString(), IsVisible = false });

					yearlist.SelectedItem = YearList[0];
				} else {
					YearList.Add(new YearModel { idx = DateTime.Now.AddYears(-1).Year.ToString(), IsVisible = false });
					YearList.Add(new YearModel { idx = DateTime.Now.Year.ToString(), IsVisible = true });

					yearlist.SelectedItem = YearList[1];
				}

				var _index = 0;
				for(var i = 1; i < 13; i++) {
					// For each month i, the two month characters are compared with
					// Function_Util.ConvertCode(i, 2). A match sets _index to i - 1, so month 5
					// gives index 4. With no match _index stays 0, selecting January.
					if(sDate.Substring(4, 2) == Function_Util.ConvertCode(i.ToString(), 2)) {
						MonthList.Add(new MonthModel { idx = i.ToString(), IsVisible = true });
						_index = i - 1;
					} else {
						MonthList.Add(new MonthModel { idx = i.ToString(), IsVisible = false });
					}
				}
				monthlist.SelectedItem = MonthList[_index];
			} else {
				YearList.Add(new YearModel { idx = DateTime.Now.AddYears(-1).Year.ToString(), IsVisible = false });
				YearList.Add(new YearModel { idx = DateTime.Now.Year.ToString(), IsVisible = true });

				yearlist.SelectedItem = YearList[1];

				for(var i = 1; i < 13; i++) {
					if(i == 1) {
						MonthList.Add(new MonthModel { idx = i.ToString(), IsVisible = true });
					} else {
						MonthList.Add(new MonthModel { idx = i.ToString(), IsVisible = false });
					}
				}
				monthlist.SelectedItem = MonthList[0];
			}

			CloseWhenBackgroundIsClicked = false;
			BindingContext = this;
		}

		/// <summary>
		/// Shared by both lists; the item type picks the comparison. Only the item whose idx equals
		/// the new selection's idx gets IsVisible true; all others are cleared.
		/// </summary>
		private void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e) {
			if (sender == null) { return; }

			var listview = sender as ListView;


			if (listview != null && listview.ItemsSource != null) {
				foreach (var item in listview.ItemsSource) {
					if (item is YearModel) {
						var model = item as YearModel;
						if (model.idx == (e.SelectedItem as YearModel).idx) {
							model.IsVisible = true;
						} else {
							model.IsVisible = false;
						}
					} else if (item is MonthModel) {
						var model = item as MonthModel;
						if (model.idx == (e.SelectedItem as MonthModel).idx) {
							model.IsVisible = true;
						} else {
							model.IsVisible = false;
						}
					}
				}
			}
		}

		protected override void OnAppearing() {
			base.OnAppearing();
		}

		/// <summary>
		/// Returning true marks the back press as handled.
		/// </summary>
		protected override bool OnBackButtonPressed() {

			//  기본 BackButton동작을 막고, 다른 동작을 수행하다.

			ClosePopup();

			return true;
		}

		private void ClosePopup() {
			Rg.Plugins.Popup.Extensions.NavigationExtension.PopPopupAsync(Navigation);
		}

		/// <summary>
		/// Raised by OK with the chosen date, day fixed to 01.
		/// </summary>
		public event EventHandler<string> OnSelectDate;

		private void CancelButton_Clicked(object sender, EventArgs e) {
			ClosePopup();
		}

		private void OkButton_Clicked(object sender, EventArgs e) {
			if(yearlist.SelectedItem != null && monthlist.SelectedItem != null) {
				var year = (yearlist.SelectedItem as YearModel).idx;
				var month = (monthlist.SelectedItem as MonthModel).idx;
				// Pads the month to two digits: year "2024" and month "3" give "20240301".
				if(month.Length == 1) {
					month = "0" + month;
				}
				var selectedDate = $"{year}{month}01";
				OnSelectDate.Invoke(this, selectedDate);

				ClosePopup();
			} else {
				ClosePopup();
			}
		}
	}

}
