/*
 * Lets the user narrow a store list by region with two cascading pickers and choose one store,
 * handing its code back through an awaitable task. LoadMethod loads the store rows through Helper
 * and can keep only one company code. It then fills the first picker with distinct Si_Do values.
 * Choosing one fills the second picker with the matching Si_Gun_Gu values, and choosing both lists
 * the matching stores. Picking a store stores its StoreCode in result and pops the popup, and
 * OnDisappearing then completes PopupClosedTask.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MemberShip.Controls;
using MemberShip.Data;
using Plugin.FirebasePushNotification;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.CommunityToolkit.Extensions;

namespace MemberShip.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Store_Si_Do_Gun_Gu : PopupPage
    {
        #region 속성(단골본사 매장 리스트)
        /// <summary>
        /// Loaded once in LoadMethod and read by every picker handler. If the helper returns null,
        /// it stays null and both pickers stay empty.
        /// </summary>
        List<DTO_Store_Si_Do_Gun_Gu> m_Store_Si_Do_Gun_Gus;
        #endregion

        #region 속성(본사코드,매장코드)
        MasterStoreModel Parent_masterStoreModel;
        #endregion

        #region 속성(Result)
        /// <summary>
        /// Created in OnAppearing, so PopupClosedTask would dereference null if read before the
        /// popup appears.
        /// </summary>
        private TaskCompletionSource<(bool result, string Msg)> _taskCompletionSource;
        public Task<(bool result, string Msg)> PopupClosedTask => _taskCompletionSource.Task;
        /// <summary>
        /// Holds the chosen StoreCode. It stays empty when the popup is closed with a close button
        /// before any store is picked.
        /// </summary>
        private string result = String.Empty;
        #endregion
        /// <summary>
        /// An empty value means no company filter is applied in LoadMethod.
        /// </summary>
        string Parent_COM_CD = string.Empty;
        public Store_Si_Do_Gun_Gu(MasterStoreModel masterStoreModel)
        {
            InitializeComponent();
            // Assigned before LoadMethod because its store and company codes are passed to the
            // helper query.
            this.Parent_masterStoreModel = masterStoreModel;
            LoadMethod();


            Helper.Insert_MenuClick_History(new DTO_MenuClick_History
            {
                PageNM_Eng = "Store_Si_Do_Gun_Gu",
                PageNM_Kor = "시도구군선택"
            });
        }

        public Store_Si_Do_Gun_Gu(string COM_CD)
        {
            InitializeComponent();
            // Set before LoadMethod so that only rows whose COM_CD matches are kept.
            Parent_COM_CD = COM_CD;
            LoadMethod();


            Helper.Insert_MenuClick_History(new DTO_MenuClick_History
            {
                PageNM_Eng = "Store_Si_Do_Gun_Gu",
                PageNM_Kor = "시도구군선택",
                TempValue1= COM_CD
            });
        }
        #region Rg.Plugins.Popup 이벤트
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // A new source is created on each appearance, so each showing of the popup gets its
            // own awaitable result.
            _taskCompletionSource = new TaskCompletionSource<(bool result, string Msg)>();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Always reports true. Msg carries the chosen store code, or an empty string when none
            // was chosen.
            _taskCompletionSource.SetResult((true, result));
        }
        #endregion
        #region BasicMethod
        private void LoadMethod()
        {
            string StoreCode = String.Empty;
            string CompanyCode = String.Empty;
            // With the COM_CD constructor the model is null, so empty codes are passed to the
            // helper.
            if(Parent_masterStoreModel != null)
            {
                StoreCode = Parent_masterStoreModel.store_code;
                CompanyCode = Parent_masterStoreModel.company_code;
            }
            
            m_Store_Si_Do_Gun_Gus = Helper.Select_Store_Si_Do_Gun_Gu(StoreCode, CompanyCode);

            if(m_Store_Si_Do_Gun_Gus != null)
            {
                if (!string.IsNullOrEmpty(Parent_COM_CD))
                {
                    // Walks backwards so a removal does not shift unvisited rows. For example,
                    // with three rows where only index 0 matches, index 2 and then index 1 are
                    // removed, leaving index 0.
                    for (int i = m_Store_Si_Do_Gun_Gus.Count -1; i >= 0; i--)
                    {
                        if(m_Store_Si_Do_Gun_Gus[i].COM_CD != Parent_COM_CD )
                        {
                            m_Store_Si_Do_Gun_Gus.Remove(m_Store_Si_Do_Gun_Gus[i]);
                        }
                    }
                }

                // Anonymous types compare by value, so Distinct collapses repeated Si_Do names
                // while keeping first-seen order.
                var temp_Si_Do = m_Store_Si_Do_Gun_Gus.Select(x =>
                {
                    return new { Si_Do = x.Si_Do };
                }).Distinct().ToList();

                foreach (var item in temp_Si_Do)
                {
                    pic_Si_Do.Items.Add(item.Si_Do);
                }
            }
        }
        #endregion

        #region UI 이벤트

        /// <summary>
        /// 닫기버튼 클릭 시
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Close_Clicked(object sender, EventArgs e)
        {
            // Pops without animation. OnDisappearing still runs and reports whatever result holds.
            PopupNavigation.Instance.PopAsync(false);
        }
        private async void btn_StdStore_Clicked(object sender, EventArgs e)
        {
            // Guards the cast below and keeps the popup open until a row is chosen.
            if (lv_Store.SelectedItem == null)
            {
                await Application.Current.MainPage.DisplayAlert("매장선택", "단골매장을 선택해주세요!.","Ok");
                return;
            }
            DTO_Store_Si_Do_Gun_Gu select_Store = (DTO_Store_Si_Do_Gun_Gu)lv_Store.SelectedItem;

            result = select_Store.StoreCode;

            await PopupNavigation.Instance.PopAsync(false);
        }
        private void btn_Close_1_Clicked(object sender, EventArgs e)
        {
            PopupNavigation.Instance.PopAsync(false);
        }
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
           
        }
        #endregion

        private void pic_Si_Do_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_Store_Si_Do_Gun_Gus != null)
            {
                // Cleared first so districts from a previously chosen Si_Do do not remain.
                pic_Si_Gun_Gu.Items.Clear();
                var selectedSi_Do = pic_Si_Do.SelectedItem;



                if (selectedSi_Do != null)
                {
                    var temp_Gun_Gu = m_Store_Si_Do_Gun_Gus.Where(x => x.Si_Do == selectedSi_Do.ToString()).Select(x =>
                    {
                        return new { Si_Gun_Gu = x.Si_Gun_Gu };
                    }).Distinct().ToList();

                    foreach (var item in temp_Gun_Gu)
                    {
                        pic_Si_Gun_Gu.Items.Add(item.Si_Gun_Gu);
                    }
                }
            }
        }

        private async void pic_Si_Gun_Gu_SelectedIndexChanged(object sender, EventArgs e)
        {
            var Si_Do = pic_Si_Do.SelectedItem;

            var Si_Gun_Gu = pic_Si_Gun_Gu.SelectedItem;

            if (Si_Do != null && Si_Gun_Gu != null)
            {
              // Filters the shared list off the UI thread. ItemsSource is set after the await, on
              // the captured context.
              var stores =  await Task.Run(() =>
                {
                   return m_Store_Si_Do_Gun_Gus.Where(x => x.Si_Do == Si_Do.ToString() && x.Si_Gun_Gu == Si_Gun_Gu.ToString()).ToList();
                });

                lv_Store.ItemsSource = stores;
            }
        }

        private async void lv_Store_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selecting a row closes the popup at once with that row's code, the same way the
            // confirm button does.
            DTO_Store_Si_Do_Gun_Gu select_Store = (DTO_Store_Si_Do_Gun_Gu)lv_Store.SelectedItem;

            result = select_Store.StoreCode;


            await PopupNavigation.Instance.PopAsync(false);
        }
    }
}
