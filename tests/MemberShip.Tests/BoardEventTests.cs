/*
 * Drives the app's board screens on a simulated phone: store notices, the FAQ, the member's own
 * questions and events with their pictures. Each test starts from a logged-in screen built by
 * Harness or MyPageTests, finds screen items by the text they show, then taps or types into them.
 * It then checks the screen text, the type of the page on top and, where the app writes or reads
 * server data, the records in Harness.State.
 */
using System.Linq;
using Phone;
using Xamarin.Forms;
using Xunit;

namespace MemberShip.Tests
{
    public class BoardEventTests
    {
        /// <summary>The home screen of member 1000000001 (강남역점), its event pop-ups closed.</summary>
        static PhoneDevice Home() => Harness.Home("01012345678", "1000000001");

        [Fact]
        public void NoticesOfTheStoreNewestFirstATapExpandsOneAndTheHomeNoticeOpensExpanded()
        {
            var phone = Home();
            // Find gives the number of the screen item whose text matches, and Tap acts on that
            // number.
            phone.Tap(phone.Find("[공지사항]"));

            var screen = phone.Screen();
            Assert.IsType<Views.NoticePage>(phone.Top);
            // Positions in the screen text prove the order: each notice title must come before the
            // next older one, so the list runs newest first.
            Assert.True(screen.IndexOf("강남역점 리모델링 휴점 안내") < screen.IndexOf("앱 포인트 적립 방법 안내"), screen);
            Assert.True(screen.IndexOf("앱 포인트 적립 방법 안내") < screen.IndexOf("개인정보 처리방침 개정 안내"), screen);
            // A title this store's list must leave out, and the body of a notice, which stays
            // hidden until that notice is tapped.
            Assert.DoesNotContain("배달 서비스 지역 확대", screen);
            Assert.DoesNotContain("영수증 하단의 바코드", screen);

            // Typing into the search box narrows the list to titles containing the word, dropping
            // a title without it.
            phone.Type(phone.Find("(검색어를 입력해주세요)"), "적립");
            Assert.Contains("앱 포인트 적립 방법 안내", phone.Screen());
            Assert.DoesNotContain("강남역점 리모델링 휴점 안내", phone.Screen());

            // Tapping a title expands that notice alone: its body appears while the other notice's
            // body stays hidden.
            phone.Tap(phone.Find("앱 포인트 적립 방법 안내"));
            Assert.Contains("영수증 하단의 바코드", phone.Screen());
            Assert.DoesNotContain("리모델링으로 휴점합니다", phone.Screen());

            // Back returns to the home screen; tapping the same notice there opens the notice page
            // with that notice already expanded and the other closed.
            phone.Back();
            phone.Tap(phone.Find("강남역점 리모델링 휴점 안내"));
            Assert.IsType<Views.NoticePage>(phone.Top);
            Assert.Contains("리모델링으로 휴점합니다", phone.Screen());
            Assert.DoesNotContain("영수증 하단의 바코드", phone.Screen());
        }

        [Fact]
        public void FaqListsTheStoresEntriesAndATapShowsTheAnswer()
        {
            // My page is reached through MyPageTests.OpenMyPage, shared with that test class.
            var phone = MyPageTests.OpenMyPage();
            phone.Tap(phone.Find("자주하는 질문"));

            var screen = phone.Screen();
            Assert.IsType<Views.FaqPage>(phone.Top);
            Assert.Contains("포인트는 언제 적립되나요?", screen);
            Assert.Contains("커피 스탬프는 어떻게 모으나요?", screen);
            // A question the FAQ must not list, and an answer that stays hidden until its question
            // is tapped.
            Assert.DoesNotContain("배달 요청은 어떻게 하나요?", screen);
            Assert.DoesNotContain("무료 음료 쿠폰", screen);

            phone.Type(phone.Find("(검색어를 입력해주세요)"), "스탬프");
            // The search keeps only entries containing the typed word.
            Assert.DoesNotContain("포인트는 언제 적립되나요?", phone.Screen());

            phone.Tap(phone.Find("커피 스탬프는 어떻게 모으나요?"));
            Assert.Contains("무료 음료 쿠폰으로 교환", phone.Screen());
        }

        [Fact]
        public void QuestionsShowTheirAnswersAndARegisteredQuestionJoinsTheList()
        {
            var phone = MyPageTests.OpenMyPage();
            phone.Tap(phone.Find("나의 질문"));
            Assert.IsType<Views.QuestionPage>(phone.Top);
            // A question this member's list must not show.
            Assert.DoesNotContain("배달 시간 변경 문의", phone.Screen());

            // Tapping a question reveals its answer.
            phone.Tap(phone.Find("영수증 적립이 안 돼요"));
            Assert.Contains("영수증 번호 21자리를 다시 확인해 주세요", phone.Screen());

            phone.Tap(phone.Find("[문의하기]"));
            phone.Type(phone.Find("(제목을 입력하세요)"), "생일 쿠폰 문의");
            phone.Tap(phone.Find("[등록하기]"));
            // Alerts appear in the screen text as a line starting with ***, then the title and
            // message; with the body empty the form refuses, and after Answer closes the alert the
            // register page is still on top.
            Assert.Contains("*** 등록실패: 제목과 내용을 입력해주세요.", phone.Screen());
            phone.Answer("ok");
            Assert.IsType<Views.QuestionRegisterPage>(phone.Top);

            // Only the start of the body field's placeholder text is given to Find.
            phone.Type(phone.Find("(내용을 입력하세요"), "생일 쿠폰은 언제 받나요?");
            phone.Tap(phone.Find("[등록하기]"));
            Assert.Contains("*** 등록완료: 질문이 등록되었습니다.", phone.Screen());
            phone.Answer("ok");

            // Registering closes the form: the new question heads the list before older ones, and
            // the server's last stored question carries the member number, title and body as
            // typed.
            Assert.IsType<Views.QuestionPage>(phone.Top);
            var screen = phone.Screen();
            Assert.True(screen.IndexOf("생일 쿠폰 문의") >= 0 && screen.IndexOf("생일 쿠폰 문의") < screen.IndexOf("영수증 적립이 안 돼요"), screen);
            var saved = Harness.State.Qnas.Last();
            Assert.Equal(("1000000001", "생일 쿠폰 문의", "생일 쿠폰은 언제 받나요?"), (saved.mem_id, saved.title, saved.cntt));
        }

        [Fact]
        public void EventsOpenTheirDetailAndAPictureShowsFullScreen()
        {
            var phone = Home();
            phone.Tap(phone.Find("[이벤트]"));
            Assert.IsType<Views.EventListPage>(phone.Top);
            // The list must not show this event's title.
            Assert.DoesNotContain("식빵 데이", phone.Screen());

            // The item just before the event's title, not the title itself, is tapped to open the
            // event.
            phone.Tap(phone.Find("벚꽃 라떼 시즌 한정 출시") - 1);
            Assert.IsType<Views.EventDetailPage>(phone.Top);
            Assert.Contains("한정 판매합니다", phone.Screen());
            // The detail page holds two Image elements, found among the simulated screen's items.
            var pictures = phone.Items.Select(x => x.Element).OfType<Image>().ToList();
            Assert.Equal(2, pictures.Count);

            // The entry tapped for a picture is the one right after its Image item; tapping the
            // second picture's entry opens the full-screen pop-up.
            phone.Tap(phone.Items.FindIndex(x => x.Element == pictures[1]) + 1);
            var full = Assert.IsType<Popups.FullScreen_Image>(phone.Top);
            var shown = full.FindByName<Image>("img_FullScreen").Source;
            // Same checks identity: the pop-up shows the very ImageSource object of the tapped
            // picture, and its text ends with that picture's file name.
            Assert.Same(pictures[1].Source, shown);
            Assert.EndsWith("event_spring_2.png", shown.ToString());

            phone.Tap(phone.Find("[닫기]"));
            Assert.IsType<Views.EventDetailPage>(phone.Top);
        }

        [Fact]
        public void NoEventsGivesTheServersMessage()
        {
            var phone = Home();
            // The events are removed from the server after the home screen has loaded, so the list
            // request finds none and the server's message appears as an alert.
            Harness.State.Events.Clear();

            phone.Tap(phone.Find("[이벤트]"));

            Assert.Contains("*** 이벤트: 등록된 이벤트가 없습니다.", phone.Screen());
        }
    }
}
