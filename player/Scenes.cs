/*
 * Registers every scene id with its builder and holds the builders for the boot and splash scenes;
 * the credit and soundtrack builders sit in the other parts of this partial class. Setup pairs
 * each SceneId value and name with a delegate, giving TopScene and ArtWorkScene ones that create
 * nothing, and IndexOf maps a scene name back to that number. InitScene creates the managers,
 * loads the shared assets and sets up the input action map that InputCommands later presses. The
 * builders wire components through SceneBuilder.Add, so each referenced object is built before the
 * component that takes it.
 */
namespace Seldalia.Player
{
    using global::System;
    using global::System.Linq;
    using Seldalia.AppCommon.AutoVisibility;
    using Seldalia.AppCommon.CommonDialog;
    using Seldalia.AppCommon.Fade;
    using Seldalia.AppCommon.MouseUI;
    using Seldalia.AppCommon.PlatformCanvasScale;
    using Seldalia.AppCommon.PurchaseCheck;
    using Seldalia.AppCommon.SceneLoad;
    using Seldalia.AppCommon.ScreenMode;
    using Seldalia.AppCommon.Steam;
    using Seldalia.AppCommon.System;
    using Seldalia.AppCommon.SystemRestrict;
    using Seldalia.AppCommon.UserInput;
    using Seldalia.FS03Common.Init;
    using Seldalia.FS03Common.SplashScreen;
    using Seldalia.FS03Common.System;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.InputSystem;
    using UnityEngine.SceneManagement;
    using UnityEngine.U2D;
    using UnityEngine.UI;
    using static SceneBuilder;
    using AppCommonSplashScreen = Seldalia.AppCommon.SplashScreen;

    /// <summary>
    /// The build list and the scene files: each method builds the GameObjects and components
    /// that its scene holds, with their serialized fields. Tests build their scenes through them.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>Registers the build list and sets the platform; Resources finds the game's data in Assets/Resources.</summary>
        public static void Setup(RuntimePlatform platform)
        {
            // The platform comes from --platform on Program's command line, LinuxPlayer by
            // default.
            Application.platform = platform;
            // Each scene is registered under its SceneId number and name, the same number IndexOf
            // returns.
            SceneManager.RegisterScene((int)FS03CommonConstant.SceneId.InitScene, nameof(FS03CommonConstant.SceneId.InitScene), InitScene);
            SceneManager.RegisterScene((int)FS03CommonConstant.SceneId.SplashScreenScene, nameof(FS03CommonConstant.SceneId.SplashScreenScene), SplashScreenScene);
            SceneManager.RegisterScene((int)FS03CommonConstant.SceneId.TopScene, nameof(FS03CommonConstant.SceneId.TopScene), () => { });
            SceneManager.RegisterScene((int)FS03CommonConstant.SceneId.SoundtrackScene, nameof(FS03CommonConstant.SceneId.SoundtrackScene), SoundtrackScene);
            SceneManager.RegisterScene((int)FS03CommonConstant.SceneId.CreditScene, nameof(FS03CommonConstant.SceneId.CreditScene), CreditScene);
            SceneManager.RegisterScene((int)FS03CommonConstant.SceneId.ArtWorkScene, nameof(FS03CommonConstant.SceneId.ArtWorkScene), () => { });
        }

        public static int IndexOf(string sceneName)
        {
            // TryParse is case-sensitive here and also accepts digit strings, so IsDefined is
            // needed: "CreditScene" gives its id, "creditscene" fails to parse, and a number with
            // no named member parses but fails IsDefined; both failures give -1.
            return Enum.TryParse(sceneName, out FS03CommonConstant.SceneId id) && Enum.IsDefined(typeof(FS03CommonConstant.SceneId), id) ? (int)id : -1;
        }

        private static Canvas NewCanvas(string name, Transform parent = null)
        {
            // The canvas gets no scaler here; InitScene adds one to its own scene canvas.
            return UI(name, parent, typeof(Canvas)).GetComponent<Canvas>();
        }

        private static UIAutoVisibility AutoVisibility<T>(GameObject go, float displayTime = 3f) where T : UIAutoVisibility
        {
            // T picks UIAutoVisibility or UIAutoVisibilityEventTrigger; this adds the CanvasGroup
            // that callers later fetch to set alpha, and displayTime defaults to 3.
            return Add<T>(go, "targetCanvasGroup", go.AddComponent<CanvasGroup>(), "displayTime", displayTime);
        }

        /// <summary>
        /// The boot scene: the managers kept by DontDestroyOnLoad, an EventSystem, and the
        /// InitSceneController with its ScreenModeChanger and SteamPurchaseConfirmation.
        /// </summary>
        public static void InitScene()
        {
            // The camera is used only to be handed to PlatformCanvasScaleManager.
            var camera = new GameObject("Main Camera", typeof(Camera)).GetComponent<Camera>();
            Add<PlatformCanvasScaleManager>(new GameObject("PlatformCanvasScaleManager"), "mainCamera", camera);
            new GameObject("CoroutineInsteadManager", typeof(CoroutineInsteadManager));
            new GameObject("SystemRestrictManager", typeof(SystemRestrictManager));
            new GameObject("SteamInputManager", typeof(SteamInputManager));
            // Each asset goes through Asset, which throws InvalidOperationException naming the
            // path if Resources.Load finds nothing, so one absent file stops the whole build.
            Add<FS03CommonAssetPathManager>(new GameObject("FS03CommonAssetPathManager"),
                "targetUISpriteAtlas", Asset<SpriteAtlas>(Data.UIAtlas),
                "targetInputKeySpriteAtlas", Asset<SpriteAtlas>(Data.InputKeyAtlas),
                "targetCreditSpriteAtlas", Asset<SpriteAtlas>(Data.CreditAtlas),
                "targetCreditPageLayoutData", Asset<ScriptableObject>(Data.CreditPageLayoutData),
                "targetDialogInfoScriptableObject", Asset<ScriptableObject>(Data.DialogInfo),
                "targetSoundtrackUIAtlas", Asset<SpriteAtlas>(Data.SoundtrackUIAtlas),
                "targetSoundtrackBackgroundSpriteAtlas", Asset<SpriteAtlas>(Data.SoundtrackBackgroundAtlas),
                "targetSoundMasterData", Asset<ScriptableObject>(Data.SoundMasterData));

            // Scene loading: a full-screen fade over everything.
            Canvas loadCanvas = NewCanvas("SceneLoadManager");
            GameObject fade = UI("Fade", loadCanvas.transform, typeof(Image));
            var fadeController = Add<UIFadeController>(fade, "targetCanvasGroup", fade.AddComponent<CanvasGroup>());
            // The fade starts transparent, and SceneLoadManager receives its controller together
            // with a fadeTime of 0.3.
            fade.GetComponent<CanvasGroup>().alpha = 0f;
            Add<SceneLoadManager>(loadCanvas.gameObject, "managerUICanvas", loadCanvas, "targetFadeController", fadeController, "fadeTime", 0.3f);

            // User input: one action per UserInputActionMap name, the input blocker and the key guide.
            Canvas inputCanvas = NewCanvas("UserInputManager");
            // One action per UserInputActionMap member except None, named by ToString;
            // InputCommands looks actions up by these names, so a command word must match a member
            // name exactly.
            var actionMap = new InputActionMap("UI");
            foreach (UserInputActionMap action in Enum.GetValues(typeof(UserInputActionMap)).Cast<UserInputActionMap>().Where(a => a != UserInputActionMap.None))
            {
                actionMap.AddAction(action.ToString());
            }
            var playerInput = inputCanvas.gameObject.AddComponent<PlayerInput>();
            // The EventSystem sits under the input canvas; InputCommands builds its pointer events
            // from EventSystem.current.
            new GameObject("EventSystem", typeof(EventSystem)).transform.SetParent(inputCanvas.transform);
            // InputCommands reads this same map through
            // FindObjectOfType<PlayerInput>().currentActionMap.
            playerInput.currentActionMap = actionMap;
            var deactiveInputViewer = UI("DeactiveInputViewer", inputCanvas.transform, typeof(DeactiveInputViewer)).GetComponent<DeactiveInputViewer>();
            // The guide cell is built as a parentless prefab and handed to the list viewer as its
            // template.
            GameObject cellPrefab = EngineLoop.BuildPrefab(() =>
            {
                GameObject cell = UI("InputGuideCell", null, typeof(Image));
                Add<UserInputGuideListCellViewer>(cell, "targetImage", cell.GetComponent<Image>());
                return cell;
            });
            GameObject guide = UI("UserInputGuideList", inputCanvas.transform);
            UIAutoVisibility guideVisibility = AutoVisibility<UIAutoVisibility>(guide);
            // The key guide starts transparent, like the side panels and the fade.
            guide.GetComponent<CanvasGroup>().alpha = 0f;
            var guideViewer = Add<UserInputGuideListViewer>(guide,
                "inputGuideListCellViewerPrefab", cellPrefab.GetComponent<UserInputGuideListCellViewer>(),
                "targetUIAutoVisibility", guideVisibility);
            Add<UserInputManager>(inputCanvas.gameObject,
                "managerUICanvas", inputCanvas,
                "targetPlayerInput", playerInput,
                "targetDeactiveInputViewer", deactiveInputViewer,
                "inputGuideViewer", guideViewer);

            // Mouse UI: side panels that show on pointer, the back button and the page buttons.
            Canvas mouseCanvas = NewCanvas("MouseUIManager");
            GameObject left = UI("LeftSideUI", mouseCanvas.transform);
            // Both side panels use the event-trigger variant of auto visibility and are made
            // transparent below.
            UIAutoVisibility leftVisibility = AutoVisibility<UIAutoVisibilityEventTrigger>(left);
            GameObject right = UI("RightSideUI", mouseCanvas.transform);
            UIAutoVisibility rightVisibility = AutoVisibility<UIAutoVisibilityEventTrigger>(right);
            left.GetComponent<CanvasGroup>().alpha = 0f;
            right.GetComponent<CanvasGroup>().alpha = 0f;
            // The back and previous buttons sit under the left panel and the next button under the
            // right, so each panel's CanvasGroup alpha also applies to its buttons.
            GameObject back = UI("BackToTopSceneButton", left.transform, typeof(Image), typeof(Button));
            var backButton = Add<BackToTopSceneButton>(back, "targetButton", back.GetComponent<Button>());
            GameObject prev = UI("PrevPageButton", left.transform, typeof(Image), typeof(Button));
            GameObject next = UI("NextPageButton", right.transform, typeof(Image), typeof(Button));
            // The scroll viewer gets both buttons with their Images and the common atlas.
            var scrollButtons = Add<PaginationScrollButtonViewer>(UI("PaginationScrollButtonViewer", mouseCanvas.transform),
                "nextButtonImage", next.GetComponent<Image>(),
                "prevButtonImage", prev.GetComponent<Image>(),
                "commonSpriteAtlas", Asset<SpriteAtlas>(Data.CommonUIAtlas),
                "nextPageUIButton", next.GetComponent<Button>(),
                "prevPageUIButton", prev.GetComponent<Button>());
            // The field names are used as they stand; Set throws MissingFieldException if a name
            // matches no field.
            Add<MouseUIManager>(mouseCanvas.gameObject,
                "managerUICanvas", mouseCanvas,
                "leftSideUIAutoVibibirity", leftVisibility,
                "rightSideUIAutoVibibirity", rightVisibility,
                "backToTopSceneButton", backButton,
                "scrollButtonViewer", scrollButtons);

            // Dialogs: a window with a message, the two backgrounds and two buttons.
            Canvas dialogCanvas = NewCanvas("CommonDialogManager");
            GameObject window = UI("DialogWindow", dialogCanvas.transform);
            // Order matters in the array fields: the small background is element 0 and the large
            // one element 1, and DialogButton1 likewise comes first.
            Image[] backgrounds = { UI("SmallBackground", window.transform, typeof(Image)).GetComponent<Image>(), UI("LargeBackground", window.transform, typeof(Image)).GetComponent<Image>() };
            Text message = UI("DialogMessage", window.transform, typeof(Text)).GetComponent<Text>();
            Button[] buttons = { UI("DialogButton1", window.transform, typeof(Image), typeof(Button)).GetComponent<Button>(), UI("DialogButton2", window.transform, typeof(Image), typeof(Button)).GetComponent<Button>() };
            var dialogInput = UI("CommonDialogInputViewer", dialogCanvas.transform, typeof(CommonDialogInputViewer)).GetComponent<CommonDialogInputViewer>();
            GameObject dialogManager = dialogCanvas.gameObject;
            // The master data loader sits on the same canvas object as the manager it is handed
            // to.
            Add<CommonDialogManager>(dialogManager,
                "managerUICanvas", dialogCanvas,
                "targetMasterDataLoader", dialogManager.AddComponent<CommonDialogMasterDataLoader>(),
                "targetInputViewer", dialogInput,
                "dialogRoot", window,
                "messageText", message,
                "backgroundImages", backgrounds,
                "dialogButtons", buttons);

            // The scene itself.
            Canvas sceneCanvas = NewCanvas("InitSceneCanvas");
            // The scaler's 1920 by 1080 reference equals the credit page size, and the same scaler
            // goes to ScreenModeChanger.
            var scaler = sceneCanvas.gameObject.AddComponent<CanvasScaler>();
            scaler.referenceResolution = new Vector2(1920, 1080);
            GameObject controller = new GameObject("InitSceneController");
            // Both helpers go on the controller's own object; the inner Add runs first, as an
            // argument, so ScreenModeChanger is set up before InitSceneController receives it.
            Add<InitSceneController>(controller,
                "sceneCanvas", sceneCanvas,
                "steamPurchaseConfirmation", controller.AddComponent<SteamPurchaseConfirmation>(),
                "screenModeChanger", Add<ScreenModeChanger>(controller, "targetCanvasScaler", scaler));
        }

        /// <summary>The splash screen: its controller with the input and display viewers.</summary>
        public static void SplashScreenScene()
        {
            Canvas canvas = NewCanvas("SplashScreenCanvas");
            GameObject splash = UI("SplashScreen", canvas.transform, typeof(Image));
            // The input and display viewers share the splash object with the controller that takes
            // them.
            var controller = Add<AppCommonSplashScreen.SplashScreenController>(splash,
                "splashScreenInputViewer", splash.AddComponent<AppCommonSplashScreen.SplashScreenInputViewer>(),
                "splashScreenDisplayViwer", splash.AddComponent<AppCommonSplashScreen.SplashScreenDisplayViewer>());
            // The controller gets 5 as acceptUserInputWaitSeconds and 15 as
            // deactivateSplashScreenWaitSeconds.
            Add<SplashScreenSceneController>(new GameObject("SplashScreenSceneController"),
                "sceneCanvas", canvas,
                "splashScreenController", controller,
                "acceptUserInputWaitSeconds", 5f,
                "deactivateSplashScreenWaitSeconds", 15f);
        }
    }
}
