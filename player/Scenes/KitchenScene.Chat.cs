/*
 * Fills the phone's message app with a scroll view, the reply, emoji and camera buttons, an option
 * panel and an emoji panel, and the row and bubble prefabs. It then joins LevelManager's dialogue
 * runner to the app, creates NainaiAI with its reply files, and sets up the hover-story typer. It
 * reads the class's phoneOS, levels, world, screen and prefabs, which must be set before Chat
 * runs. Get and Set address components' fields by name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Cooking;
using Cooking.HoverStories;
using Cooking.Localization;
using Cooking.MobileSim;
using I2.Loc;
using RedBlueGames.Tools.TextTyper;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Yarn.Unity;

namespace GamePlayer
{
    public static partial class KitchenScene
    {
        // For the serving part: it sets servingView and the placers.
        public static NainaiAI nainai;

        /// <summary>
        /// Each entry names a NainaiAI field and its file, Data/Replies/ plus the name plus ".csv";
        /// the flag becomes the CSVFile's loop setting.
        /// </summary>
        static readonly (string file, bool loop)[] Replies =
        {
            ("randomReplies", true), ("randomEmojiReplies", true), ("whatsThatReplies", false),
            ("stillRawReplies", false), ("needOilReplies", false), ("dirtyReplies", false),
            ("tooMuchSoySauceReplies", false), ("smallSizeReplies", false), ("addOilInPanReplies", false),
            ("finalNotBadReplies", true), ("didYouFinishedTheDishReplies", true), ("howTasteReplies", true),
        };

        /// <summary>
        /// The chat in the phone's message app, the dialogue runner joined to it, Nainai with her
        /// replies, and the hover stories.
        /// </summary>
        static partial void Chat()
        {
            var app = phoneOS.messageApp;
            var ui = (MessagesUI)app.Get("messagesUI");

            // The content is the scroll view's bottom-anchored content: it grows upward, rows
            // stack down from its top, and y 0 shows the newest.
            var scroll = Common.Rect("ChatScroll", ui.transform, new Vector2(0, 50), new Vector2(360, 400)).gameObject.AddComponent<ScrollRect>();
            var content = Common.Rect("ChatContent", scroll.transform, Vector2.zero, new Vector2(360, 0));
            content.anchorMin = content.anchorMax = content.pivot = new Vector2(0.5f, 0);
            scroll.content = content;
            // The scroll rect and the container handed to the UI are the same view and content
            // built above.
            ui.scrollRect = scroll;
            ui.messagesContainer = content;

            var actions = Common.Rect("ChatActions", ui.transform, new Vector2(0, -225), new Vector2(360, 150));
            var reply = ChatButton("ReplyButton", actions, new Vector2(-60, 55), new Vector2(220, 40), null, "PhoneUI/Reply");
            // The icon sits 90 px right of the reply button's centre, at its right end.
            var icon = Common.Rect("ReplyIcon", reply.transform, new Vector2(90, 0), new Vector2(20, 20)).gameObject;
            var emoji = ChatButton("EmojiButton", actions, new Vector2(140, 55), new Vector2(60, 40), "☺", null);
            // The camera button is set on the app itself, not on the messages UI.
            app.Set("cameraButton", ChatButton("CameraButton", actions, new Vector2(80, 55), new Vector2(50, 40), "📷", null));
            var options = Common.Rect("Options", actions, new Vector2(0, -20), new Vector2(360, 110));
            var optionButtons = new List<Button>();
            for (int i = 0; i < 3; i++)
            {
                // Three option rows 40 px apart: y 35, -5 and -45. Their text starts empty.
                optionButtons.Add(ChatButton("Option" + i, options, new Vector2(0, 35 - 40 * i), new Vector2(340, 30), "", null));
            }
            options.gameObject.SetActive(false);
            ui.optionButtons = optionButtons;
            var emojis = Common.Rect("Emojis", actions, new Vector2(0, -20), new Vector2(360, 110));
            // x is raised by 50 before each use, so the three emoji buttons sit at -50, 0 and 50.
            int x = -100;
            foreach (var code in new[] { "1F600", "1F44D", "2764" })
            {
                // Each name is a hexadecimal code point, turned into its character for the label;
                // the name also becomes the button object's name.
                var button = ChatButton(code, emojis, new Vector2(x += 50, 0), new Vector2(40, 40), char.ConvertFromUtf32(Convert.ToInt32(code, 16)), null);
                // The foreach variable is fresh each pass, so each listener passes its own button.
                button.onClick.AddListener(() => ui.OnClickEmojiOption(button.gameObject));
            }
            emojis.gameObject.SetActive(false);
            var newMessage = ChatButton("NewMessageButton", ui.transform, new Vector2(0, -130), new Vector2(200, 36), null, "PhoneUI/NewMessage");
            // The button is set on the helper object that the UI already holds, not on the UI.
            ui.Get("newMessageButtonHelper").Set("button", newMessage);

            // The time row and the bubbles below are built under prefabs, so they stay inactive.
            var time = Row("ChatTime", 40).gameObject.AddComponent<MessageTimeController>();
            time.Set("textComp", ChatText("Time", time.transform, Vector2.zero, new Vector2(340, 30)));
            var right = Bubble("MessageRight", "ISay", 40);
            // Only the right-hand bubble gets a photo slot, 200 by 300 px.
            right.Set("photoImage", Common.Rect("Photo", right.transform, new Vector2(40, 0), new Vector2(200, 300)).gameObject.AddComponent<RawImage>());
            var typing = Bubble("Typing", "NainaiTyping", -40);
            ((TMP_Text)typing.Get("textComp")).text = "...";
            ui.Set("messageLeftPrefab", Bubble("MessageLeft", "NainaiSays", -40)).Set("messageRightPrefab", right)
                .Set("typingPrefab", typing).Set("timePrefab", time)
                .Set("scrollContent", content).Set("messageActions", actions)
                .Set("inputButton", reply).Set("inputIcon", icon).Set("optionsContainer", options.gameObject)
                .Set("emojiInputButton", emoji).Set("emojiOptionsContainer", emojis.gameObject);

            // LevelManager's runner: its lines and options go to the chat, in the current language.
            var runner = (DialogueRunner)levels.Get("yarnRunner");
            // This same storage is handed to NainaiAI below, so the runner and Nainai share one
            // set of dialogue variables.
            var storage = runner.gameObject.AddComponent<InMemoryVariableStorage>();
            runner.variableStorage = storage;
            runner.lineProvider = runner.gameObject.AddComponent<TextLineProvider>();
            runner.gameObject.AddComponent<LocalizeLineProvider>();
            // The message view is the runner's only dialogue view and lives on the app's object.
            runner.dialogueViews = new DialogueViewBase[] { app.gameObject.AddComponent<MessageDialogueView>().Set("messageApp", app) };
            app.Set("dialogueRunner", runner);

            // Nainai is parented under world.
            nainai = Wire.Add<NainaiAI>("NainaiAI", world).Set("messageApp", app).Set("yarnMemoryVariableStore", storage);
            foreach (var (file, loop) in Replies)
            {
                // The file is read at build time, so a missing CSV throws while the scene is
                // built.
                nainai.Set(file, new CSVFile { file = Data("Replies", file + ".csv"), loop = loop });
            }

            // Hover stories: the line types at the top of the screen.
            var story = ChatText("HoverStory", screen, new Vector2(0, 450), new Vector2(1400, 60)).gameObject;
            // The typer is shared: TyperLocalize sets its speed from a term, and HoverStoriesTyper
            // drives it.
            var typer = story.AddComponent<TextTyper>();
            story.AddComponent<TyperLocalize>().Set("speedStr", (LocalizedString)"HoverStories/PrintDelay");
            story.AddComponent<HoverStoriesTyper>().Set("textTyper", typer);
            // The photo's box is its own hover collider; its story lines are read in file order,
            // since randomize is false.
            var photo = Box("FamilyPhoto", world, new Vector3(0.15f, 0.95f, 1.45f), new Vector3(0.15f, 0.12f, 0.01f));
            photo.AddComponent<HoverStoriesObject>().Set("colliderObj", photo)
                .Set("storyFile", new CSVFile { file = Data("HoverStories", "FamilyPhoto.csv"), randomize = false });
        }

        static TextAsset Data(string folder, string name)
        {
            // Files are read from the Data folder beside the program, as Data/folder/name. The
            // asset's name is the file name.
            var asset = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", folder, name)));
            asset.name = name;
            return asset;
        }

        /// <summary>A chat row prefab: as wide as the chat, placed by its top edge.</summary>
        static RectTransform Row(string name, float height)
        {
            // A width of 0 between the stretched top anchors (0,1) and (1,1) makes the row exactly
            // as wide as its parent.
            var row = Common.Rect(name, prefabs, Vector2.zero, new Vector2(0, height));
            row.anchorMin = new Vector2(0, 1);
            row.anchorMax = Vector2.one;
            row.pivot = new Vector2(0.5f, 1);
            return row;
        }

        /// <summary>A bubble prefab whose text sits on the left (side below 0) or the right.</summary>
        static MessageController Bubble(string name, string textName, float side)
        {
            // side is the text's x offset: -40 puts it 40 px left of centre, 40 puts it right.
            var row = Row(name, 60);
            return row.gameObject.AddComponent<MessageController>()
                .Set("textComp", ChatText(textName, row, new Vector2(side, 0), new Vector2(260, 40)));
        }

        static TMP_Text ChatText(string name, Transform parent, Vector2 position, Vector2 size)
        {
            var text = Common.Rect(name, parent, position, size).gameObject.AddComponent<TextMeshProUGUI>();
            // Every chat text, including button labels, uses font size 20.
            text.fontSize = 20;
            return text;
        }

        static Button ChatButton(string name, Transform parent, Vector2 position, Vector2 size, string text, string term)
        {
            var rect = Common.Rect(name, parent, position, size);
            rect.gameObject.AddComponent<Image>();
            // The label fills the button. When a term is given, Localize is added after the
            // literal text is assigned.
            var label = ChatText("Label", rect, Vector2.zero, size);
            label.text = text;
            if (term != null)
            {
                label.gameObject.AddComponent<Localize>().Term = term;
            }
            return rect.gameObject.AddComponent<Button>();
        }
    }
}
