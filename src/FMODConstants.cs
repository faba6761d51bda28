/// <summary>
/// Holds FMOD Studio event names as constants, with one nested class per folder of the event paths,
/// so callers write FMODConstants.Events.Foods.Beef.Cut instead of typing path strings. Each event
/// appears twice: as a const string path in the "event:/Folder/Name" form, and as a static
/// System.Guid property that returns a private static field parsed from a fixed string during type
/// initialization. The class nesting mirrors the path, so Events.Phone.Message.SendMessagePath is
/// "event:/Phone/Message/SendMessage". No state can be changed from outside, and no call order is
/// needed, because every value is read directly by name.
/// </summary>
internal sealed class FMODConstants
{
    /// <summary>
    /// The private constructor stops callers from creating instances, since every member is reached
    /// through type names alone; sealed also blocks subclassing.
    /// </summary>
    private FMODConstants()
    {
    }
    
    /// <summary>
    /// Groups all event constants, one nested class per path folder, so a new event needs a path
    /// constant, a Guid field and a getter in the class that matches its folder.
    /// </summary>
    internal sealed class Events
    {
        /// <summary>
        /// Const strings are compile-time values copied into each place that reads them, so
        /// changing one means recompiling that code; the text must match the event's path exactly,
        /// prefix included.
        /// </summary>
        public const string WindowAmbiencePath = "event:/WindowAmbience";
        /// <summary>
        /// Blocks instances of Events itself but not of its nested classes, which keep the
        /// compiler-supplied public constructor unless they declare their own.
        /// </summary>
        private Events()
        {
        }
        
        /// <summary>
        /// Guid is a struct, so the getter hands each caller a copy, and the private field behind
        /// it cannot be reassigned from outside.
        /// </summary>
        public static System.Guid WindowAmbience
        {
            get
            {
                return sm_WindowAmbience;
            }
        }
        /// <summary>
        /// Static field initializers run before a class's static members are first used, so the
        /// getter above never sees an unset Guid even though it comes earlier in the source. A
        /// malformed string here would throw during type initialization and make WindowAmbience
        /// unreadable. WindowAmbiencePath would still work, because const values are compiled into
        /// the code that reads them.
        /// </summary>
        private static System.Guid sm_WindowAmbience = new System.Guid("9ad17471-4123-4be4-b931-ba09fa5ddba7");
        
        /// <summary>
        /// Covers the three events under "event:/Frying/": FireOn, FireOff and FryingSizzle, each
        /// with a path constant and a Guid getter.
        /// </summary>
        public class Frying
        {
            public const string FireOnPath = "event:/Frying/FireOn";
            public const string FireOffPath = "event:/Frying/FireOff";
            public const string FryingSizzlePath = "event:/Frying/FryingSizzle";
            
            /// <summary>
            /// Each getter in this class returns the field with the same name plus the sm_ prefix;
            /// the pairing rests only on names, so renaming one side means renaming the other.
            /// </summary>
            public static System.Guid FireOn
            {
                get
                {
                    return sm_FireOn;
                }
            }
            
            public static System.Guid FireOff
            {
                get
                {
                    return sm_FireOff;
                }
            }
            
            public static System.Guid FryingSizzle
            {
                get
                {
                    return sm_FryingSizzle;
                }
            }
            /// <summary>
            /// Parsed once, when Frying's static state is first initialized; they run in source
            /// order, but none reads another, so reordering them changes nothing.
            /// </summary>
            private static System.Guid sm_FireOn = new System.Guid("b743f600-5259-4198-9851-a2860ed24c38");
            private static System.Guid sm_FireOff = new System.Guid("7b6ee0a4-7997-4393-ab48-fb06547aa3af");
            private static System.Guid sm_FryingSizzle = new System.Guid("9d057530-6c5e-4606-b755-86f918447172");
        }
        
        /// <summary>
        /// One nested class per ingredient, each holding the same five events, Cut, PickUp, Plate,
        /// Wok and Board, under "event:/Foods/&lt;Ingredient&gt;/". The order in which members are
        /// declared differs from class to class and has no effect, because members are looked up by
        /// name.
        /// </summary>
        public class Foods
        {

            /// <summary>
            /// LargeScallion and Scallion are separate classes with separate paths and Guids, so
            /// callers must pick the one whose folder they mean.
            /// </summary>
            public class LargeScallion
            {
                /// <summary>
                /// Each path here ends with the same action name as one of the Guid getters below,
                /// for example CutPath with Cut.
                /// </summary>
                public const string CutPath = "event:/Foods/LargeScallion/Cut";
                public const string PickUpPath = "event:/Foods/LargeScallion/PickUp";
                public const string PlatePath = "event:/Foods/LargeScallion/Plate";
                public const string WokPath = "event:/Foods/LargeScallion/Wok";
                public const string BoardPath = "event:/Foods/LargeScallion/Board";

                /// <summary>
                /// These one-line getters behave exactly like the multi-line getters elsewhere in
                /// the file: each returns a copy of its private sm_ field and has no side effects.
                /// </summary>
                public static System.Guid Cut { get { return sm_Cut; } }
                public static System.Guid PickUp { get { return sm_PickUp; } }
                public static System.Guid Plate { get { return sm_Plate; } }
                public static System.Guid Wok { get { return sm_Wok; } }
                public static System.Guid Board { get { return sm_Board; } }

                /// <summary>
                /// A string that is not in the 32-hex-digit hyphenated form would make the Guid
                /// constructor throw FormatException, which surfaces as TypeInitializationException
                /// on the first read of any getter in this class.
                /// </summary>
                private static System.Guid sm_Cut = new System.Guid("3d9b6b16-c6bc-4aa4-9608-596b4d971403");
                private static System.Guid sm_PickUp = new System.Guid("4b28b25d-2902-4b13-92ca-5ec46077a739");
                private static System.Guid sm_Plate = new System.Guid("a9fdff00-dbb1-43f7-929b-7e595ae4e472");
                private static System.Guid sm_Wok = new System.Guid("be413505-5e94-4830-b00c-d8aa0e693831");
                private static System.Guid sm_Board = new System.Guid("8d1b76e8-66bd-4bc4-ba87-4cc42e91cdc8");
            }
            
            /// <summary>
            /// Same five-event layout, with paths under "event:/Foods/Garlic/".
            /// </summary>
            public class Garlic
            {
                public const string CutPath = "event:/Foods/Garlic/Cut";
                public const string PlatePath = "event:/Foods/Garlic/Plate";
                public const string BoardPath = "event:/Foods/Garlic/Board";
                public const string PickUpPath = "event:/Foods/Garlic/PickUp";
                public const string WokPath = "event:/Foods/Garlic/Wok";
                
                public static System.Guid Cut { get { return sm_Cut; } }
                public static System.Guid Plate { get { return sm_Plate; } }
                public static System.Guid Board { get { return sm_Board; } }
                public static System.Guid PickUp { get { return sm_PickUp; } }
                public static System.Guid Wok { get { return sm_Wok; } }
                
                private static System.Guid sm_Cut = new System.Guid("930f0330-2889-48cf-b628-e583761a183c");
                private static System.Guid sm_Plate = new System.Guid("8de55ca0-ed31-4a8a-b59c-81ee9b549d2e");
                private static System.Guid sm_Board = new System.Guid("fc30d1a1-dd33-470a-82fb-258df9acf4d1");
                private static System.Guid sm_PickUp = new System.Guid("a61f7db8-b2a8-430f-99a5-53a93c46fe5e");
                private static System.Guid sm_Wok = new System.Guid("998be2e9-1b2b-4004-aaa9-6b2fb62e49f1");
            }
            
            /// <summary>
            /// As with every ingredient, the class name equals the folder segment of its paths,
            /// here "Beef", so a renamed folder needs a renamed class.
            /// </summary>
            public class Beef
            {
                public const string CutPath = "event:/Foods/Beef/Cut";
                public const string WokPath = "event:/Foods/Beef/Wok";
                public const string PickUpPath = "event:/Foods/Beef/PickUp";
                public const string PlatePath = "event:/Foods/Beef/Plate";
                public const string BoardPath = "event:/Foods/Beef/Board";
                
                public static System.Guid Cut { get { return sm_Cut; } }
                public static System.Guid Wok { get { return sm_Wok; } }
                public static System.Guid PickUp { get { return sm_PickUp; } }
                public static System.Guid Plate { get { return sm_Plate; } }
                public static System.Guid Board { get { return sm_Board; } }
                
                private static System.Guid sm_Cut = new System.Guid("07059461-4aa5-4a66-95a7-8af1f47e1166");
                private static System.Guid sm_Wok = new System.Guid("1f8b3e78-4a44-4763-a40b-2a9a6183f5ee");
                private static System.Guid sm_PickUp = new System.Guid("6ab93b87-f4b2-420a-96e5-df0d0f8d6675");
                private static System.Guid sm_Plate = new System.Guid("954e99cd-a9a5-42d3-9257-f88b6d30988d");
                private static System.Guid sm_Board = new System.Guid("02dc95e8-bd8a-4400-abff-c18264fdfd89");
            }
            
            /// <summary>
            /// One Pepper class holds all pepper events in this file; its paths sit under
            /// "event:/Foods/Pepper/".
            /// </summary>
            public class Pepper
            {
                public const string CutPath = "event:/Foods/Pepper/Cut";
                public const string WokPath = "event:/Foods/Pepper/Wok";
                public const string BoardPath = "event:/Foods/Pepper/Board";
                public const string PlatePath = "event:/Foods/Pepper/Plate";
                public const string PickUpPath = "event:/Foods/Pepper/PickUp";
                
                public static System.Guid Cut { get { return sm_Cut; } }
                public static System.Guid Wok { get { return sm_Wok; } }
                public static System.Guid Board { get { return sm_Board; } }
                public static System.Guid Plate { get { return sm_Plate; } }
                public static System.Guid PickUp { get { return sm_PickUp; } }
                
                private static System.Guid sm_Cut = new System.Guid("abfaf98b-396d-4dba-aabf-2caffdc3110b");
                private static System.Guid sm_Wok = new System.Guid("bc8c6255-95e7-4ad6-b432-6fbf61bc15d9");
                private static System.Guid sm_Board = new System.Guid("ff48f75e-01d3-42f3-9dc3-5200c083cf28");
                private static System.Guid sm_Plate = new System.Guid("b4120377-5a55-43f1-9901-2e4c6f5fc208");
                private static System.Guid sm_PickUp = new System.Guid("80a1b8e1-4f86-4abf-a8f5-60fc20a3f19b");
            }
            
            /// <summary>
            /// Same five-event layout, with paths under "event:/Foods/Ginger/".
            /// </summary>
            public class Ginger
            {
                public const string CutPath = "event:/Foods/Ginger/Cut";
                public const string PlatePath = "event:/Foods/Ginger/Plate";
                public const string PickUpPath = "event:/Foods/Ginger/PickUp";
                public const string WokPath = "event:/Foods/Ginger/Wok";
                public const string BoardPath = "event:/Foods/Ginger/Board";
                
                public static System.Guid Cut { get { return sm_Cut; } }
                public static System.Guid Plate { get { return sm_Plate; } }
                public static System.Guid PickUp { get { return sm_PickUp; } }
                public static System.Guid Wok { get { return sm_Wok; } }
                public static System.Guid Board { get { return sm_Board; } }
                
                private static System.Guid sm_Cut = new System.Guid("12db603a-9d7b-4c03-a007-f972a0e301f2");
                private static System.Guid sm_Plate = new System.Guid("2af36d72-0957-4d89-abf9-5f9db0390e84");
                private static System.Guid sm_PickUp = new System.Guid("f481f97b-3bd8-4e1f-8554-def56c46c783");
                private static System.Guid sm_Wok = new System.Guid("fdb8277c-5906-457b-9e86-841e9f3d8252");
                private static System.Guid sm_Board = new System.Guid("c6c7dacb-0851-41ec-afaa-2d2349cdbef3");
            }
            
            /// <summary>
            /// Same five-event layout, with paths under "event:/Foods/Tofu/".
            /// </summary>
            public class Tofu
            {
                public const string CutPath = "event:/Foods/Tofu/Cut";
                public const string WokPath = "event:/Foods/Tofu/Wok";
                public const string PlatePath = "event:/Foods/Tofu/Plate";
                public const string PickUpPath = "event:/Foods/Tofu/PickUp";
                public const string BoardPath = "event:/Foods/Tofu/Board";
                
                public static System.Guid Cut { get { return sm_Cut; } }
                public static System.Guid Wok { get { return sm_Wok; } }
                public static System.Guid Plate { get { return sm_Plate; } }
                public static System.Guid PickUp { get { return sm_PickUp; } }
                public static System.Guid Board { get { return sm_Board; } }
                
                private static System.Guid sm_Cut = new System.Guid("597608fc-0e85-4448-8817-666931967f3e");
                private static System.Guid sm_Wok = new System.Guid("5a261b2a-115c-4792-8352-5b8c4051945f");
                private static System.Guid sm_Plate = new System.Guid("e6553b85-c49f-44a6-a9db-531301393f71");
                private static System.Guid sm_PickUp = new System.Guid("90768095-e4fd-4cd4-b5e7-b4b945a78e55");
                private static System.Guid sm_Board = new System.Guid("e0c2e6ec-6bb7-4189-8636-4438b09a42e3");
            }
            
            /// <summary>
            /// Same five-event layout, with paths under "event:/Foods/Shiitake/".
            /// </summary>
            public class Shiitake
            {
                public const string CutPath = "event:/Foods/Shiitake/Cut";
                public const string BoardPath = "event:/Foods/Shiitake/Board";
                public const string WokPath = "event:/Foods/Shiitake/Wok";
                public const string PickUpPath = "event:/Foods/Shiitake/PickUp";
                public const string PlatePath = "event:/Foods/Shiitake/Plate";
                
                public static System.Guid Cut { get { return sm_Cut; } }
                public static System.Guid Board { get { return sm_Board; } }
                public static System.Guid Wok { get { return sm_Wok; } }
                public static System.Guid PickUp { get { return sm_PickUp; } }
                public static System.Guid Plate { get { return sm_Plate; } }
                
                private static System.Guid sm_Cut = new System.Guid("4e702e7a-f24f-4eac-8dd2-b195cb56673d");
                private static System.Guid sm_Board = new System.Guid("f3c5304c-d07d-4321-9c36-ca6c3c31f208");
                private static System.Guid sm_Wok = new System.Guid("d66f311f-8766-4f06-95ea-c99edd899581");
                private static System.Guid sm_PickUp = new System.Guid("9028fc70-3cc9-4150-a6b2-7f6cf1a46268");
                private static System.Guid sm_Plate = new System.Guid("f67a977f-eb6d-4a59-8a92-c20427527dae");
            }
            
            /// <summary>
            /// Same five-event layout, with paths under "event:/Foods/ChoyBok/".
            /// </summary>
            public class ChoyBok
            {
                public const string BoardPath = "event:/Foods/ChoyBok/Board";
                public const string PlatePath = "event:/Foods/ChoyBok/Plate";
                public const string PickUpPath = "event:/Foods/ChoyBok/PickUp";
                public const string CutPath = "event:/Foods/ChoyBok/Cut";
                public const string WokPath = "event:/Foods/ChoyBok/Wok";
                
                public static System.Guid Board { get { return sm_Board; } }
                public static System.Guid Plate { get { return sm_Plate; } }
                public static System.Guid PickUp { get { return sm_PickUp; } }
                public static System.Guid Cut { get { return sm_Cut; } }
                public static System.Guid Wok { get { return sm_Wok; } }
                
                private static System.Guid sm_Board = new System.Guid("90a09225-2a24-4a0d-8b42-a0e2fe585a6b");
                private static System.Guid sm_Plate = new System.Guid("b88da18a-327f-408f-b654-b1a65b7499eb");
                private static System.Guid sm_PickUp = new System.Guid("c3c1aba4-ad88-49ac-bdbb-b6a3f64914ba");
                private static System.Guid sm_Cut = new System.Guid("7df8fea5-c031-4f6e-9362-9c8d55e81a22");
                private static System.Guid sm_Wok = new System.Guid("505719e0-6f0f-46d5-b6c2-01fbc4078d66");
            }
            
            /// <summary>
            /// The short-named scallion, distinct from LargeScallion above; its paths are under
            /// "event:/Foods/Scallion/".
            /// </summary>
            public class Scallion
            {
                public const string BoardPath = "event:/Foods/Scallion/Board";
                public const string PlatePath = "event:/Foods/Scallion/Plate";
                public const string WokPath = "event:/Foods/Scallion/Wok";
                public const string CutPath = "event:/Foods/Scallion/Cut";
                public const string PickUpPath = "event:/Foods/Scallion/PickUp";
                
                public static System.Guid Board { get { return sm_Board; } }
                public static System.Guid Plate { get { return sm_Plate; } }
                public static System.Guid Wok { get { return sm_Wok; } }
                public static System.Guid Cut { get { return sm_Cut; } }
                public static System.Guid PickUp { get { return sm_PickUp; } }
                
                private static System.Guid sm_Board = new System.Guid("c7d37a0f-967c-43b6-bd5c-2ba67c3714b1");
                private static System.Guid sm_Plate = new System.Guid("cdc3b95c-8552-44f2-affe-b0e03810b361");
                private static System.Guid sm_Wok = new System.Guid("2f72a5b0-f5f3-4add-bc4b-898de40a118f");
                private static System.Guid sm_Cut = new System.Guid("5c517bd0-2864-4001-90f4-b699059fc6eb");
                private static System.Guid sm_PickUp = new System.Guid("91f26ee8-0d25-4f40-98f2-eb86c0d2b7e6");
            }

            /// <summary>
            /// This public parameterless constructor lets Foods be instantiated, unlike
            /// FMODConstants and Events; with no instance members, an instance carries nothing.
            /// </summary>
            public Foods() {}
        }

        /// <summary>
        /// Holds Active, Cut and Deactive under "event:/Knife/". Knife.Cut is a different event
        /// from the per-ingredient Foods Cut events and has its own path and Guid.
        /// </summary>
        public class Knife
        {
            public const string ActivePath = "event:/Knife/Active";
            public const string CutPath = "event:/Knife/Cut";
            public const string DeactivePath = "event:/Knife/Deactive";
            
            public static System.Guid Active
            {
                get
                {
                    return sm_Active;
                }
            }
            
            public static System.Guid Cut
            {
                get
                {
                    return sm_Cut;
                }
            }
            
            public static System.Guid Deactive
            {
                get
                {
                    return sm_Deactive;
                }
            }

            /// <summary>
            /// Knife's three Guids; they are initialized separately from Foods' nested classes,
            /// because each nested class has its own static initialization.
            /// </summary>
            private static System.Guid sm_Active = new System.Guid("05baeb26-0cdb-4e01-9aa2-3ac719036d58");
            private static System.Guid sm_Cut = new System.Guid("e914b997-c986-427c-9e28-3d8d146156ce");
            private static System.Guid sm_Deactive = new System.Guid("e48364af-8c4c-407f-81ac-7c400adb4342");
        }
        
        /// <summary>
        /// Holds a single event, Eat, at "event:/Taste/Eat".
        /// </summary>
        public class Taste
        {
            public const string EatPath = "event:/Taste/Eat";
            
            public static System.Guid Eat
            {
                get
                {
                    return sm_Eat;
                }
            }
            private static System.Guid sm_Eat = new System.Guid("75d6815f-e60d-441a-a2b6-2c054e1ea214");
        }
        
        /// <summary>
        /// Holds three events directly and three nested classes, Camera, Message and UI, whose
        /// paths add one more folder level, for example "event:/Phone/Camera/Shot".
        /// </summary>
        public class Phone
        {
            public const string MoveDownPath = "event:/Phone/MoveDown";
            public const string MoveUpPath = "event:/Phone/MoveUp";
            public const string HoverPath = "event:/Phone/Hover";
            
            public static System.Guid MoveDown
            {
                get
                {
                    return sm_MoveDown;
                }
            }
            
            public static System.Guid MoveUp
            {
                get
                {
                    return sm_MoveUp;
                }
            }
            
            /// <summary>
            /// Phone.Hover is "event:/Phone/Hover", a separate event from Phone.UI.Hover at
            /// "event:/Phone/UI/Hover"; the two share a name but not a path or a Guid.
            /// </summary>
            public static System.Guid Hover
            {
                get
                {
                    return sm_Hover;
                }
            }
            /// <summary>
            /// Reading these does not initialize Camera, Message or UI, and reading theirs does not
            /// initialize these, since each class has its own static fields.
            /// </summary>
            private static System.Guid sm_MoveDown = new System.Guid("7d63102f-de12-4add-827a-cd21fd754d41");
            private static System.Guid sm_MoveUp = new System.Guid("75516ca6-fa85-42e0-b4dc-69c30aa824ff");
            private static System.Guid sm_Hover = new System.Guid("87dc396c-c4cd-40ea-8945-aa62ffa6de4b");

            /// <summary>
            /// Holds the single Shot event at "event:/Phone/Camera/Shot".
            /// </summary>
            public class Camera
            {
                public const string ShotPath = "event:/Phone/Camera/Shot";
    
                public static System.Guid Shot
                {
                    get
                    {
                        return sm_Shot;
                    }
                }

                private static System.Guid sm_Shot = new System.Guid("9af45661-5e9d-4d93-bae3-91eded324a76");
            }

            /// <summary>
            /// Groups ReceiveMessage, Vibrate and SendMessage, so even Vibrate's path sits in the
            /// Message folder: "event:/Phone/Message/Vibrate".
            /// </summary>
            public class Message
            {
                public const string ReceiveMessagePath = "event:/Phone/Message/ReceiveMessage";
                public const string VibratePath = "event:/Phone/Message/Vibrate";
                public const string SendMessagePath = "event:/Phone/Message/SendMessage";
    
                public static System.Guid ReceiveMessage
                {
                    get
                    {
                        return sm_ReceiveMessage;
                    }
                }
                
                public static System.Guid Vibrate
                {
                    get
                    {
                        return sm_Vibrate;
                    }
                }
                
                public static System.Guid SendMessage
                {
                    get
                    {
                        return sm_SendMessage;
                    }
                }

                /// <summary>
                /// Parsed on first use of any Message getter; a bad string here leaves the getters
                /// of Phone and its other nested classes working.
                /// </summary>
                private static System.Guid sm_ReceiveMessage = new System.Guid("d801cf9b-8de0-4312-a985-4cdf79364977");
                private static System.Guid sm_Vibrate = new System.Guid("4a49f3c4-9ef5-44cc-8278-2769f0ea979e");
                private static System.Guid sm_SendMessage = new System.Guid("d1b382f4-a0bd-4fa1-b874-2e0d457e017b");
            }

            /// <summary>
            /// Holds Click and Hover under "event:/Phone/UI/".
            /// </summary>
            public class UI
            {
                public const string ClickPath = "event:/Phone/UI/Click";
                public const string HoverPath = "event:/Phone/UI/Hover";
                
                public static System.Guid Click
                {
                    get
                    {
                        return sm_Click;
                    }
                }
                
                public static System.Guid Hover
                {
                    get
                    {
                        return sm_Hover;
                    }
                }

                /// <summary>
                /// These Guids belong to the UI folder only; sm_Hover here and sm_Hover in Phone
                /// are separate fields in separate classes.
                /// </summary>
                private static System.Guid sm_Click = new System.Guid("bc9d657b-0884-4a92-9d53-ed869436f10c");
                private static System.Guid sm_Hover = new System.Guid("8784e894-e256-412f-bea1-e6d9c514b265");
            }
        }

        /// <summary>
        /// Holds Open and Close under "event:/Fridge/".
        /// </summary>
        public class Fridge
        {
            public const string OpenPath = "event:/Fridge/Open";
            public const string ClosePath = "event:/Fridge/Close";
    
            public static System.Guid Open
            {
                get
                {
                    return sm_Open;
                }
            }
            
            public static System.Guid Close
            {
                get
                {
                    return sm_Close;
                }
            }

            private static System.Guid sm_Open = new System.Guid("1daf1404-1b3b-4b17-a24c-93d87caed7ce");
            private static System.Guid sm_Close = new System.Guid("c017d9da-7045-4e2f-88a4-5202f584ce98");
        }

        /// <summary>
        /// The top-level Wok folder, holding PutBack and PickUp; Events.Wok.PickUp and the Wok
        /// getter on each ingredient, such as Events.Foods.Beef.Wok, name different events.
        /// </summary>
        public class Wok
        {
            public const string PutBackPath = "event:/Wok/PutBack";
            public const string PickUpPath = "event:/Wok/PickUp";
    
            public static System.Guid PutBack
            {
                get
                {
                    return sm_PutBack;
                }
            }
            
            public static System.Guid PickUp
            {
                get
                {
                    return sm_PickUp;
                }
            }

            /// <summary>
            /// Two Guids for the top-level Wok events, parsed together on first use of either
            /// getter.
            /// </summary>
            private static System.Guid sm_PutBack = new System.Guid("2fff6005-2cfe-4f49-bdf6-1621c74a8697");
            private static System.Guid sm_PickUp = new System.Guid("f0e0274a-0a72-4b39-a05a-3d679d5d2adc");
        }

        /// <summary>
        /// Holds Sauce, Salt and Oil, each with the same four events, PickUp, PourStart, PourEnd
        /// and PutBack, under "event:/Seasoning/&lt;Name&gt;/".
        /// </summary>
        public class Seasoning
        {
            /// <summary>
            /// This public constructor, like the one in Foods, allows instances that have no
            /// members of their own.
            /// </summary>
            public Seasoning() {}
            
            /// <summary>
            /// PourStart and PourEnd are separate events with separate paths and Guids; the uneven
            /// indentation of the getters below has no effect on how they compile.
            /// </summary>
            public class Sauce
            {
                public const string PourEndPath = "event:/Seasoning/Sauce/PourEnd";
                public const string PickUpPath = "event:/Seasoning/Sauce/PickUp";
                public const string PourStartPath = "event:/Seasoning/Sauce/PourStart";
                public const string PutBackPath = "event:/Seasoning/Sauce/PutBack";
    
                public static System.Guid PourEnd
                {
                            get
                            {
                                return sm_PourEnd;
                            }
                }
                
                        public static System.Guid PickUp
                {
                            get
                            {
                                return sm_PickUp;
                            }
                }
                
                        public static System.Guid PourStart
                {
                            get
                            {
                                return sm_PourStart;
                            }
                }
                
                        public static System.Guid PutBack
                {
                            get
                            {
                                return sm_PutBack;
                            }
                        }

                /// <summary>
                /// Sauce's four Guids, parsed in source order on first use of any Sauce getter.
                /// </summary>
                private static System.Guid sm_PourEnd = new System.Guid("61f5152e-e941-4add-87ca-67b1b051e48f");
                private static System.Guid sm_PickUp = new System.Guid("6365a178-c197-4359-9899-fc2ce4a19757");
                private static System.Guid sm_PourStart = new System.Guid("8fa111cb-d812-4e27-9aec-a80a2e8c3b9e");
                private static System.Guid sm_PutBack = new System.Guid("0d8405ff-9761-4863-a93e-e5ba8171b7b7");
            }

            /// <summary>
            /// Same four-event layout as Sauce, with paths under "event:/Seasoning/Salt/".
            /// </summary>
            public class Salt
            {
                public const string PourStartPath = "event:/Seasoning/Salt/PourStart";
                public const string PutBackPath = "event:/Seasoning/Salt/PutBack";
                public const string PickUpPath = "event:/Seasoning/Salt/PickUp";
                public const string PourEndPath = "event:/Seasoning/Salt/PourEnd";
    
                public static System.Guid PourStart
                {
                            get
                            {
                                return sm_PourStart;
                            }
                }
                
                        public static System.Guid PutBack
                {
                            get
                            {
                                return sm_PutBack;
                            }
                }
                
                        public static System.Guid PickUp
                {
                            get
                            {
                                return sm_PickUp;
                            }
                }
                
                        public static System.Guid PourEnd
                {
                            get
                            {
                                return sm_PourEnd;
                            }
                        }

                /// <summary>
                /// Salt's own Guids; the shared names PourStart and PickUp do not link them to
                /// Sauce's or Oil's fields.
                /// </summary>
                private static System.Guid sm_PourStart = new System.Guid("99daa733-5a17-4ad3-b36e-640ea25fce22");
                private static System.Guid sm_PutBack = new System.Guid("e358da6a-c572-43b6-a798-5d34fb4e7be8");
                private static System.Guid sm_PickUp = new System.Guid("2cd18679-c04c-467c-811f-8b339a1d40c3");
                private static System.Guid sm_PourEnd = new System.Guid("8e38029c-520f-4203-a1fb-602c787be248");
            }

            /// <summary>
            /// Same four-event layout as Sauce, with paths under "event:/Seasoning/Oil/".
            /// </summary>
            public class Oil
            {
                public const string PourStartPath = "event:/Seasoning/Oil/PourStart";
                public const string PickUpPath = "event:/Seasoning/Oil/PickUp";
                public const string PourEndPath = "event:/Seasoning/Oil/PourEnd";
                public const string PutBackPath = "event:/Seasoning/Oil/PutBack";
    
                public static System.Guid PourStart
                {
                            get
                            {
                                return sm_PourStart;
                            }
                }
                
                        public static System.Guid PickUp
                {
                            get
                            {
                                return sm_PickUp;
                            }
                }
                
                        public static System.Guid PourEnd
                {
                            get
                            {
                                return sm_PourEnd;
                            }
                }
                
                        public static System.Guid PutBack
                {
                            get
                            {
                                return sm_PutBack;
                            }
                        }

                /// <summary>
                /// Oil's four Guids, each returned by the getter whose name they carry without the
                /// sm_ prefix.
                /// </summary>
                private static System.Guid sm_PourStart = new System.Guid("ab888394-34a2-4f27-a66c-0342e0f1cdc9");
                private static System.Guid sm_PickUp = new System.Guid("770d12d0-fe51-46be-bb52-9b153f5ef147");
                private static System.Guid sm_PourEnd = new System.Guid("52cd8bd9-14ef-4ab3-ae85-007aab670848");
                private static System.Guid sm_PutBack = new System.Guid("985198e7-dbc4-4e0a-8775-454622945b54");
            }
        }
    }
    
    /// <summary>
    /// Busses declares no members beyond a private constructor, so it cannot be instantiated and
    /// holds no values.
    /// </summary>
    internal sealed class Busses
    {
        private Busses()
        {
        }
    }
    
    /// <summary>
    /// Banks likewise has only a private constructor, so it cannot be instantiated and holds no
    /// values.
    /// </summary>
    internal sealed class Banks
    {
        private Banks()
        {
        }
    }
}
