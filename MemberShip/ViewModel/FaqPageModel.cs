/*
 * Holds the FAQ list for the member's join store and filters it by search text. GetFaqData must
 * run first: it loads FaqDataList from Helper and keeps a full copy in allFaqs. SearchFaqCommand
 * filters from allFaqs, so each search starts from the full set.
 */
using MemberShip.Data;
using System.Linq;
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
                // Matches the text anywhere in title and content joined by a space,
                // case-sensitively; a null search text becomes "" and matches every item.
                FaqDataList = new System.Collections.ObjectModel.ObservableCollection<FaqData>(allFaqs.Where(f => (f.title + " " + f.cntt).Contains(searchText ?? "")));
            });

        private System.Collections.ObjectModel.ObservableCollection<FaqData> allFaqs = new System.Collections.ObjectModel.ObservableCollection<FaqData>();


        public FaqPageModel()
        {
        }

        private void OnDetail()
        {
        }


        public void GetFaqData()
        {
            FaqDataList = Helper.GetFaqData(Constants.LoginCustomer.JOIN_STR_ORG_CD);
            // A null reply keeps the previous allFaqs, so search still works on the earlier data.
            allFaqs = FaqDataList ?? allFaqs;
        }

    }
}
