using MemberShip.Data;
using System.Windows.Input;
using Xamarin.Forms;

namespace MemberShip.ViewModel
{
    public class FaqPageModel : BaseViewModel
    {
         private System.Collections.ObjectModel.ObservableCollection<FaqData> faqDataList;
         
        public System.Collections.ObjectModel.ObservableCollection<FaqData> FaqDataList
        {
            get { return faqDataList; }
            set
            {
                faqDataList = value;
                OnPropertyChanged(nameof(FaqDataList));
            }
        }

        public ICommand DetailCommand => new Command(OnDetail);

        public ICommand SearchFaqCommand => new Command<string>((searchText) =>
            {
            });


        public FaqPageModel()
        {
        }

        private void OnDetail()
        {
        }


        public void GetFaqData()
        {
            FaqDataList = Helper.GetFaqData(Constants.LoginCustomer.JOIN_STR_ORG_CD);
        }

    }
}
