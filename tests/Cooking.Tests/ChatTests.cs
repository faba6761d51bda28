/*
 * Drives the phone chat in the Kitchen scene and reads it back as rows ordered from top to bottom,
 * each written as "Prefab: text". Dialogue nodes come from the level start, the fridge, serving
 * and received photos, either through GameManager.Events or through scripted input. The checks
 * cover the messages, the reply options, scrolling and the new-message button. Further checks
 * cover the story line typed on hover and how language changes reach dialogue, UI text and typing
 * speed. Several facts seed Unity's Random, so random replies come out the same on each run.
 */
using System.Linq;
using Cooking.MobileSim;
using Cooking.Phone;
using Cooking.Serving;
using GamePlayer;
using I2.Loc;
using RedBlueGames.Tools.TextTyper;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.Helpers;
using Xunit;
using Yarn.Unity;

namespace Cooking.Tests
{
    public class ChatTests : GameTest
    {
        /// <summary>
        /// The NainaiAI singleton: its isCookingFinished and isTalkingFinished flags are read, and
        /// one fact sets private fields on it by name.
        /// </summary>
        static NainaiAI Nainai => MonoSingleton<NainaiAI>.Instance;
        static ScrollRect Scroll => GameObject.Find("ChatScroll").GetComponent<ScrollRect>();

        /// <summary>The chat's rows from the top, as "Prefab: text".</summary>
        static string[] Chat() => Rows().Select(r => r.name.Replace("(Clone)", "") + ": " + r.GetComponentInChildren<TMP_Text>().text).ToArray();

        /// <summary>
        /// Orders the content's children by anchoredPosition.y, highest first, so the result
        /// follows screen position and not sibling order.
        /// </summary>
        static RectTransform[] Rows() => Scroll.content.Cast<RectTransform>().OrderByDescending(r => r.anchoredPosition.y).ToArray();

        /// <summary>
        /// GameObject.Find returns null for missing or inactive objects, and this call would then
        /// throw, so facts check that an option is absent with GameObject.Find alone.
        /// </summary>
        static string Label(string button) => GameObject.Find(button).GetComponentInChildren<TMP_Text>().text;

        [Fact]
        public void TheLevelStartTheFridgeAndServingRunTheirNodesIntoTheChat()
        {
            Boot("Kitchen");
            Run("wait 0.5");
            // At 0.5 s only the time row and the typing indicator exist, and the indicator stays
            // last while her opening lines arrive one per second.
            Assert.Equal(new[] { "ChatTime: Jan 23, 12:24", "Typing: ..." }, Chat());
            Run("wait 1");
            Assert.Equal(new[] { "ChatTime: Jan 23, 12:24", "MessageLeft: Hello dear, are you in the kitchen?", "Typing: ..." }, Chat());
            Run("wait 1");
            Assert.Equal("MessageLeft: Cook me lunch today. Have a look in the fridge.", Chat().Last());

            Watch();
            GameManager.Events.onOpenFridge();
            Run("wait 1.5");
            Assert.Equal("MessageLeft: There is beef, green pepper and garlic.", Chat().Last());
            // Options exist only after ReplyButton is clicked, and this node offers exactly two.
            Assert.False(GameObject.Find("Option0"));
            Run("click ReplyButton");
            Assert.Equal(("What should I make?", "I know what to make."), (Label("Option0"), Label("Option1")));
            Assert.False(GameObject.Find("Option2"));
            Run("click Option1", "wait 1.5");
            Assert.Equal(new[] { "MessageRight: I know what to make.", "MessageLeft: Good. Show me when it is done." }, Chat().TakeLast(2));

            GameManager.Events.onCloseFridge();
            Run("wait 3");
            Assert.Equal(new[] { "MessageLeft: Heat the wok and put oil in before the beef.", "MessageLeft: Ring the bell to serve it. When I have eaten, send me a photo of the dish." }, Chat().TakeLast(2));
            // The cooking flag turns true only after OnHalfServed and the reply it starts, about
            // 6.5 s later, while the talking flag stays false.
            Assert.False(Nainai.isCookingFinished);
            Nainai.OnHalfServed();
            Run("wait 6.5");
            Assert.Equal("MessageLeft: It smells good from here!", Chat().Last());
            Assert.True(Nainai.isCookingFinished);
            Assert.False(Nainai.isTalkingFinished);
        }

        [Fact]
        public void ANewNodeCutsTheRunningOneAndClosingAnUnopenedFridgeStartsNothing()
        {
            Boot("Kitchen");
            Run("wait 0.5");
            // Closing a fridge that was never opened adds nothing, and opening it then cuts the
            // level-start node after its first line. The fridge node adds its own time row, which
            // gives four rows.
            GameManager.Events.onCloseFridge();
            GameManager.Events.onOpenFridge();
            Run("wait 4");
            Assert.Equal(new[]
            {
                "ChatTime: Jan 23, 12:24", "MessageLeft: Hello dear, are you in the kitchen?",
                "ChatTime: Jan 23, 12:24", "MessageLeft: There is beef, green pepper and garlic.",
            }, Chat());
            var rows = Rows();
            // Rows stack downward with a 10-unit gap: each row's y is the previous row's y minus
            // that row's height minus 10. For example, a row at y -20 with height 60 puts the next
            // row at -90.
            for (int i = 1; i < rows.Length; i++)
            {
                Assert.Equal(rows[i - 1].anchoredPosition.y - rows[i - 1].sizeDelta.y - 10, rows[i].anchoredPosition.y);
            }

            // Her reply after an option, in a chat shorter than its view, shows at the bottom
            // (the phone in the hand turned toward the cursor).
            Watch();
            Run("mouse 600 400", "click ReplyButton", "click Option1", "wait 1.5");
            Assert.Equal("MessageLeft: Good. Show me when it is done.", Chat().Last());
            Assert.False(GameObject.Find("NewMessageButton"));
            // In a ScrollRect, a verticalNormalizedPosition of 0 is the bottom, so the reply is in
            // view and no new-message button is needed.
            Assert.Equal(0, Scroll.verticalNormalizedPosition);
        }

        /// <summary>Takes a photo with the chat's camera button, zoomed in or out by zoom, and sends it.</summary>
        void PhotoFromTheChat(int seed, float zoom = 0)
        {
            // Seeding Random fixes which reply is picked when a photo's content allows several.
            Random.InitState(seed);
            // The Zoom axis is held for one frame and reset before Shot is pressed, so the zoom
            // changes the camera only once.
            Run("click CameraButton", "frames 1", $"axis Zoom {zoom}", "frames 1", "axis Zoom 0", "press Shot", "release Shot", "click CameraSend", "wait 2");
        }

        [Fact]
        public void PhotosFromTheChatGetTheRepliesTheirContentCallsForInTheCurrentLanguage()
        {
            Boot("Kitchen");
            Run("wait 3");
            Watch();
            int rows = Rows().Length;
            // Opening the camera and closing it without a shot must add no row.
            Run("click CameraButton", "frames 1", "click CameraClose", "wait 2");
            Assert.Equal(rows, Rows().Length);

            // Level 0's first photo starts the talk about the tree.
            PhotoFromTheChat(1);
            // The last right-side row is the sent photo, and its Photo child must be active.
            var photo = Rows().Last(r => r.name.StartsWith("MessageRight"));
            Assert.True(photo.Find("Photo").gameObject.activeSelf);
            Assert.Equal("MessageLeft: Is that the tree by the window? Your grandpa planted it.", Chat().Last());
            Assert.False(Nainai.isTalkingFinished);

            LocalizationManager.CurrentLanguageCode = "zh-CN";
            PhotoFromTheChat(1, 40);
            // After the language switch, the zoomed photo gets one of the two Chinese replies,
            // whichever the seeded Random picks.
            Assert.Contains(Chat().Last(), new[] { "MessageLeft: 这是什么？我什么都看不清。", "MessageLeft: 离近点，奶奶眼睛不好。" });
            LocalizationManager.CurrentLanguageCode = "en-US";

            // Close up on the wok, in the firing view: food without oil, then in soy sauce.
            var wok = GameObject.Find("WokPlacer").GetComponent<FoodPlacer>();
            Put(Tags.Beef, wok, new Vector3(-0.05f, 0.05f, 0));
            Put(Tags.Garlic, wok, new Vector3(0.05f, 0.05f, 0));
            // Clicking at screen point 700,700 and then on the wok leads into the firing view,
            // where a close-up photo is judged on the wok's contents.
            Run("mouse 700 700", "press Pick", "release Pick", "wait 0.5", "mouse Wok", "wait 0.3", "press Pick", "release Pick", "wait 1");
            Assert.Equal("FiringView", ViewsManager.Instance.CurrentView.name);
            Watch();
            PhotoFromTheChat(1, -40);
            Assert.Equal("MessageLeft: Put some oil in the wok first.", Chat().Last());
            // Adding 30 units of soy sauce and waiting 25 s makes the next photo draw the soy
            // sauce remark instead of the oil one.
            Find<Liquid>().AddContent(Seasoning.SeasoningType.SoySauce, 30);
            Run("wait 25");
            PhotoFromTheChat(4);
            Assert.Equal("MessageLeft: That's a lot of soy sauce!", Chat().Last());
        }

        [Fact]
        public void RepliesFollowThePhotoContentRunOutUnlessTheyLoopAndGrowRarer()
        {
            Boot("Kitchen");
            Run("wait 3");
            // Sends a photo straight through GameManager.Events, without the camera, and returns
            // her reply text. It returns null if no row was added within 1.5 s.
            string Reply(PhotoInfo info)
            {
                int rows = Rows().Length;
                GameManager.Events.onReceivePhoto(info);
                Run("wait 1.5");
                return Rows().Length == rows ? null : Chat().Last().Replace("MessageLeft: ", "");
            }
            Random.InitState(3);
            Assert.StartsWith("Is that the tree", Reply(new PhotoInfo { FOV = 10 }));
            var whatsThat = new[] { "What's that? I can't see anything.", "Come closer. My eyes are old." };
            // Each of the two unclear-photo replies comes once, in either order, and a third FOV
            // 10 photo gets neither, so these replies run out.
            Assert.Equal(whatsThat.OrderBy(s => s), new[] { Reply(new PhotoInfo { FOV = 10 }), Reply(new PhotoInfo { FOV = 10 }) }.OrderBy(s => s));
            Assert.DoesNotContain(Reply(new PhotoInfo { FOV = 10 }), whatsThat);
            // A photo with 30 foods, 25 of them small, draws the small-cut remark, and the same
            // photo again does not.
            Assert.Equal("You cut it so small!", Reply(new PhotoInfo { FOV = 40, foodCount = 30, smallSizeCount = 25 }));
            Assert.NotEqual("You cut it so small!", Reply(new PhotoInfo { FOV = 40, foodCount = 30, smallSizeCount = 25 }));

            // Random replies loop but come less often: fewer than half of many photos get one.
            int replies = Enumerable.Range(0, 12).Count(_ => Reply(new PhotoInfo { FOV = 40 }) != null);
            // Of 12 plain FOV 40 photos, between 1 and 6 get a reply.
            Assert.InRange(replies, 1, 6);
        }

        [Fact]
        public void AServedPlatePhotoStartsTheFinalEvaluationOnce()
        {
            Boot("Kitchen");
            Run("wait 3");
            // The ServingViewManager is disabled so its Update does not run, and its
            // lastEvaluation with ripe 0.1 draws the raw-food remark.
            var serving = Wire.Add<ServingViewManager>("ServeView");
            serving.enabled = false;
            serving.Set("lastEvaluation", new FoodEvaluation { ripe = 0.1f });
            // treePhotoTalked is set so these photos skip the tree talk that a first photo of
            // level 0 starts.
            Nainai.Set("servingView", serving).Set("treePhotoTalked", true);
            var views = MonoSingleton<ViewsManager>.Instance;
            views.ChangeView(views.eatingViewManager);
            // Two photos arrive while the eating view is shown, yet the final evaluation must
            // start once, as the single Yes option and the last two messages show.
            GameManager.Events.onReceivePhoto(new PhotoInfo());
            GameManager.Events.onReceivePhoto(new PhotoInfo());
            views.ChangeView(views.globalViewManager);
            Watch();
            Run("wait 2.5");
            Assert.Equal(new[] { "MessageLeft: It's still raw! Cook it a bit longer.", "MessageLeft: Have you finished the dish?" }, Chat().TakeLast(2));
            Assert.Equal("Yes", Label("Option0"));
            Assert.False(GameObject.Find("Option1"));
            Run("click Option0", "wait 1.5");
            Assert.Equal(new[] { "MessageRight: Yes", "MessageLeft: How does it taste?" }, Chat().TakeLast(2));
            Run("click ReplyButton");
            Assert.Equal(("I call it:", "It's a little different:"), (Label("Option0"), Label("Option1")));
        }

        [Fact]
        public void BubblesStackOnTheirSideAndANewMessageWhileScrolledUpShowsTheButton()
        {
            Boot("Kitchen");
            Run("wait 3");
            Watch();
            // The emoji button is named by its Unicode code point, and sending it draws a reply
            // below it.
            Run("click EmojiButton", "click 1F44D", "wait 1.5");
            Assert.Equal("MessageRight: 👍", Chat()[^2]);
            Assert.StartsWith("MessageLeft: ", Chat()[^1]);
            var app = MonoSingleton<PhoneOS>.Instance.messageApp;
            for (int i = 0; i < 5; i++)
            {
                app.SendMessage("Nainai", "Line " + i);
            }
            Run("wait 6");
            // After five quick lines the view is held at the bottom, within three decimals, and
            // the new-message button stays hidden.
            Assert.Equal(0, Scroll.verticalNormalizedPosition, 3);
            var newMessage = GameObject.Find("ChatScroll").transform.parent.Find("NewMessageButton").gameObject;
            Assert.False(newMessage.activeSelf);

            // Once the wheel has scrolled to the top, a new message must keep the view at the top,
            // lower the content's anchored y and show the button.
            Run("mouse ChatScroll", "wheel 2000", "frames 2");
            var top = Scroll.content.anchoredPosition.y;
            app.SendMessage("Nainai", "Are you there?");
            Run("wait 1.5");
            Assert.True(newMessage.activeSelf);
            Assert.Equal(1, Scroll.verticalNormalizedPosition, 3);
            Assert.True(Scroll.content.anchoredPosition.y < top);
            // The button jumps to the bottom and hides itself.
            Run("click NewMessageButton", "frames 2");
            Assert.Equal(0, Scroll.verticalNormalizedPosition, 3);
            Assert.False(newMessage.activeSelf);
        }

        [Fact]
        public void RestingOnTheStoryObjectTypesItsNextLineAndLeavingClearsIt()
        {
            Boot("Kitchen");
            var story = GameObject.Find("HoverStory").GetComponent<TMP_Text>();
            var photo = GameObject.Find("FamilyPhoto").transform.position;
            PointAt(photo);
            Run("wait 0.9");
            // At 0.9 s of resting nothing is typed yet, and by 1.4 s the line has begun.
            Assert.Equal("", story.text);
            Run("wait 0.5");
            Assert.StartsWith("Nai", story.text);
            // Moving the pointer off the object clears the text at once.
            Run("mouse 960 200", "frames 1");
            Assert.Equal("", story.text);
            PointAt(photo);
            Run("wait 4");
            Assert.Equal("Nainai and Grandpa on their wedding day.", story.text);
            Run("mouse 960 200", "frames 1");
            // Each new rest types the story's next line, so the third rest shows the second line,
            // because the second rest was cut off.
            PointAt(photo);
            Run("wait 5");
            Assert.Equal("Grandpa cooked beef with peppers for her every Sunday.", story.text);
        }

        [Fact]
        public void LanguageChangesReachTheLocalizationScriptsAndSamples()
        {
            // The Localization scene starts in English and switches to zh-CN after about 3 s,
            // which must update the UI text components and the OpenUrl link's url.
            Boot("Localization");
            Assert.Equal("Robin won against 5 players", GameObject.Find("Winner").GetComponent<Text>().text);
            Assert.Equal("Your color is Red", GameObject.Find("PlayerColor").GetComponent<Text>().text);
            var link = Find<OpenUrl>();
            Assert.Equal("https://example.com/en", link.url);
            // The scene's RegisterBundlesManager must be in ResourceManager's list of bundle
            // managers.
            Assert.Contains(Find<RegisterBundlesManager>(), ResourceManager.pInstance.mBundleManagers);
            Run("wait 3.1");
            Assert.Equal("zh-CN", LocalizationManager.CurrentLanguageCode);
            Assert.Equal("你的颜色是红色", GameObject.Find("PlayerColor").GetComponent<Text>().text);
            Assert.Equal("https://example.com/zh", link.url);
            Run("click English");
            Assert.Equal("en-US", LocalizationManager.CurrentLanguageCode);
            Run("click Chinese");
            Assert.Equal("zh-CN", LocalizationManager.CurrentLanguageCode);

            // The Kitchen boots in the language already chosen: the TextLineProvider uses zh-Hans
            // and the hover typer slows to 0.15 s per character.
            Boot("Kitchen");
            Assert.Equal("zh-Hans", ((TextLineProvider)Find<DialogueRunner>().lineProvider).textLanguageCode);
            Assert.Equal(0.15f, (float)GameObject.Find("HoverStory").GetComponent<TextTyper>().Get("printDelaySetting"));
            Run("wait 1.5");
            Assert.Equal(new[] { "ChatTime: 1月23日 12:24", "MessageLeft: 孩子，你在厨房吗？" }, Chat().Take(2));
            // Switching back to en-US updates the line provider and the print delay without a
            // reload.
            LocalizationManager.CurrentLanguageCode = "en-US";
            Assert.Equal("en-US", ((TextLineProvider)Find<DialogueRunner>().lineProvider).textLanguageCode);
            Assert.Equal(0.05f, (float)GameObject.Find("HoverStory").GetComponent<TextTyper>().Get("printDelaySetting"));
        }
    }
}
