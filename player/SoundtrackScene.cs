/*
 * Builds the soundtrack screen: a background, a title, a scrolling track list with its cell
 * prefab, cursor, scrollbar, skip and close buttons, a frame button, a play info panel, an
 * AudioSource and a raycast-limiting image. Viewers are made first and handed to
 * SoundtrackListViewer, SoundtrackPlayInfoViewer and SoundtrackPlayViewer, which in turn go to
 * SoundtrackController and finally SoundtrackSceneController. NewButton, UILabel and TimeViewer
 * make the repeated button, localized label and time text objects.
 */
namespace Seldalia.Player
{
    using Seldalia.AppCommon.AutoVisibility;
    using Seldalia.AppCommon.Localize;
    using Seldalia.FS03Common.Soundtrack;
    using UnityEngine;
    using UnityEngine.U2D;
    using UnityEngine.UI;
    using static SceneBuilder;

    public static partial class Scenes
    {
        /// <summary>
        /// The soundtrack screen: the background, the track list (a 600 high viewport over cells
        /// 100 high and 20 apart, so five of the twelve tracks show and the list scrolls a cell a
        /// step), its frame, the play info panel, and the controllers that join them.
        /// </summary>
        public static void SoundtrackScene()
        {
            Canvas canvas = NewCanvas("SoundtrackSceneCanvas");
            // The background's Image is later handed to SoundtrackPlayViewer as backgroundImage.
            GameObject background = UI("Background", canvas.transform, typeof(Image));
            // Loaded once and reused for the title, list close and export labels.
            SpriteAtlas uiAtlas = Asset<SpriteAtlas>(Data.UIAtlas);
            UILabel(UI("SoundtrackTitle", canvas.transform, typeof(Image)), uiAtlas, "SoundtrackTitle");

            // The list: the cell ring scrolls in the container behind the viewport.
            GameObject list = UI("SoundtrackList", canvas.transform);
            UIAutoVisibility listVisibility = AutoVisibility<UIAutoVisibility>(list);
            GameObject viewport = UI("Viewport", list.transform);
            // The 800 by 600 viewport serves as both the list's viewport and its
            // targetCurrentViewTransform.
            viewport.GetComponent<RectTransform>().sizeDelta = new Vector2(800, 600);
            GameObject container = UI("Container", viewport.transform);
            // The container starts with zero height at the cells' 800 width; its RectTransform
            // goes to SoundtrackListViewer.
            container.GetComponent<RectTransform>().sizeDelta = new Vector2(800, 0);
            GameObject cellPrefab = EngineLoop.BuildPrefab(() =>
            {
                // Each cell is 800 by 100 and holds three child images: play icon, selected name
                // and unselected name.
                GameObject cell = UI("SoundtrackListCell", null, typeof(Image), typeof(Button));
                cell.GetComponent<RectTransform>().sizeDelta = new Vector2(800, 100);
                Add<SoundtrackListCellViewer>(cell,
                    "targetRectTransform", cell.GetComponent<RectTransform>(),
                    "soundPlayImage", UI("SoundPlayImage", cell.transform, typeof(Image)).GetComponent<Image>(),
                    "selectedSoundNameImage", UI("SelectedSoundName", cell.transform, typeof(Image)).GetComponent<Image>(),
                    "notSelectedSoundNameImage", UI("NotSelectedSoundName", cell.transform, typeof(Image)).GetComponent<Image>(),
                    "uiButton", cell.GetComponent<Button>());
                return cell;
            });
            // The cursor Image goes to SoundtrackListInputViewer, which sits on the controller
            // object, not the list.
            var cursor = UI("ListCursor", list.transform, typeof(Image)).GetComponent<Image>();
            GameObject scrollbar = UI("Scrollbar", list.transform, typeof(Scrollbar));
            GameObject skip = UI("SkipButtons", list.transform);
            var skipViewer = Add<SoundtrackSkipButtonViewer>(skip,
                "skipPreviousButton", NewButton("SkipPreviousButton", skip.transform),
                "skipNextButton", NewButton("SkipNextButton", skip.transform));
            Button close = NewButton("ListCloseButton", list.transform);
            // The close button first gets its label sprite and LocalizedUIImage, then the
            // SoundtrackListCloseButton that wraps it.
            UILabel(close.gameObject, uiAtlas, "SoundtrackListCloseButton");
            var closeButton = Add<SoundtrackListCloseButton>(close.gameObject, "listCloseButton", close);

            // The frame: its button opens the list while it is closed.
            Button frame = NewButton("ListFrame", canvas.transform);
            GameObject fullFrame = UI("ListFullFrame", frame.transform, typeof(Image));
            GameObject halfFrame = UI("ListHalfFrame", frame.transform, typeof(Image));
            // The frame keeps two visibility components, one per frame image, each with its own
            // CanvasGroup.
            var frameViewer = Add<SoundtrackListFrameViewer>(frame.gameObject,
                "frameButton", frame,
                "listFullFrameVisibility", AutoVisibility<UIAutoVisibility>(fullFrame),
                "listHalfFrameVisibility", AutoVisibility<UIAutoVisibility>(halfFrame));

            // The list pitch is cell height plus interval, 100 + 20 = 120, the same as
            // amountMoveInScrolling, and 600 / 120 = 5 cells fit the viewport; margin 10 goes in
            // as its own field.
            var listViewer = Add<SoundtrackListViewer>(list,
                "targetSoundtrackListCellViewerPrefab", cellPrefab.GetComponent<SoundtrackListCellViewer>(),
                "targetViewportRectTransform", viewport.GetComponent<RectTransform>(),
                "targetContainerRectTransform", container.GetComponent<RectTransform>(),
                "verticalScrollbar", scrollbar.GetComponent<Scrollbar>(),
                "verticalUpScrollButton", NewButton("ScrollUpButton", list.transform),
                "verticalDownScrollButton", NewButton("ScrollDownButton", list.transform),
                "targetCurrentViewTransform", viewport.transform,
                "margin", 10f,
                "viewObjectInterval", 20f,
                "amountMoveInScrolling", 120f,
                "soundtrackListUIVisibility", listVisibility,
                "targetSoundtrackListFrameViewer", frameViewer,
                "closeSoundtrackListButton", closeButton,
                "targetSoundtrackSkipButtonViewer", skipViewer);

            // The play info panel: play state, export, time and seek, volume and mute, title.
            GameObject info = UI("PlayInfo", canvas.transform);
            UIAutoVisibility infoVisibility = AutoVisibility<UIAutoVisibility>(info);
            // NewButton set the button's image, so playState.image below is this button's own
            // Image.
            Button playState = NewButton("PlayStateButton", info.transform);
            Button export = NewButton("ExportButton", info.transform);
            UILabel(export.gameObject, uiAtlas, "SoundtrackExportButton");
            // Values go through FieldInfo.SetValue, which does not narrow or change the sign of a
            // boxed number, so each literal's type, here uint via 1u and float elsewhere via f,
            // must match its field.
            var exportViewer = Add<SoundtrackExportViewer>(export.gameObject, "exportButton", export, "requiredMegaByteCapacity", 1u);
            GameObject time = UI("PlayingTime", info.transform);
            GameObject seek = UI("SeekSlider", time.transform, typeof(Slider));
            // Two SoundtrackTimeViewer texts, for playing and finished time, plus the seek slider
            // and a handle image under it.
            var timeViewer = Add<SoundtrackPlayingTimeViewer>(time,
                "playingSoundtrackTimeViewer", TimeViewer("PlayingTimeText", time.transform),
                "finishedSoundtrackTimeViewer", TimeViewer("FinishedTimeText", time.transform),
                "playingTimeSlider", seek.GetComponent<Slider>(),
                "playingTimeHandle", UI("SeekHandle", seek.transform, typeof(Image)).GetComponent<Image>());
            GameObject volume = UI("Volume", info.transform);
            // The volume viewer takes the slider and a mute button made by NewButton.
            var volumeViewer = Add<SoundtrackPlayVolumeViewer>(volume,
                "volumeSlider", UI("VolumeSlider", volume.transform, typeof(Slider)).GetComponent<Slider>(),
                "muteButton", NewButton("MuteButton", volume.transform));
            GameObject name = UI("SoundName", info.transform, typeof(Image));
            // The play and stop sprites are taken by name from the common atlas and stored on the
            // info viewer.
            SpriteAtlas commonAtlas = Asset<SpriteAtlas>(Data.CommonUIAtlas);
            var infoViewer = Add<SoundtrackPlayInfoViewer>(info,
                "soundPlayStateImage", playState.image,
                "soundPlayStateButton", playState,
                "soundPlaySprite", commonAtlas.GetSprite("SoundPlay"),
                "soundStopSprite", commonAtlas.GetSprite("SoundStop"),
                "soundtrackExportButton", export,
                "targetSoundtrackPlayingTimeViewer", timeViewer,
                "targetSoundtrackPlayVolumeViewer", volumeViewer,
                "soundInfoVisibility", infoVisibility,
                "soundtrackPlayNameViewer", Add<SoundtrackPlayNameViewer>(name, "soundPlayNameImage", name.GetComponent<Image>()));

            GameObject audio = new GameObject("SoundtrackAudioSource", typeof(AudioSource));
            // The AudioSource starts at half volume, 0.5, and is handed to SoundtrackPlayViewer.
            audio.GetComponent<AudioSource>().volume = 0.5f;
            var playViewer = Add<SoundtrackPlayViewer>(audio,
                "targetSoundtrackPlayInfoViewer", infoViewer,
                "targetAudioSource", audio.GetComponent<AudioSource>(),
                "backgroundImage", background.GetComponent<Image>());

            // Raycasts pass while the screen is active; the controller blocks them on leaving.
            GameObject limit = UI("MouseInputLimit", canvas.transform, typeof(Image));
            GameObject controller = new GameObject("SoundtrackController");
            // SoundtrackController is built on its own object, taking the master data loader and
            // input viewer added there, and is then passed into the scene controller on a separate
            // object.
            Add<SoundtrackSceneController>(new GameObject("SoundtrackSceneController"),
                "sceneCanvas", canvas,
                "soundtrackController", Add<SoundtrackController>(controller,
                    "targetSoundMasterDataLoader", controller.AddComponent<SoundInfoMasterDataLoader>(),
                    "targetSoundtrackListViewer", listViewer,
                    "targetSoundtrackPlayViewer", playViewer,
                    "targetSoundtrackListInputViewer", Add<SoundtrackListInputViewer>(controller, "cursorImage", cursor),
                    "targetSoundtrackExportViewer", exportViewer,
                    "mouseInputLimitImage", limit.GetComponent<Image>(),
                    "userInputGuideListViewFadeTime", 0.2f,
                    "mouseUIFadeTime", 0.2f));
        }

        private static Button NewButton(string name, Transform parent)
        {
            GameObject go = UI(name, parent, typeof(Image), typeof(Button));
            // Button.image is the button's target graphic; setting it to the object's own Image
            // lets callers such as the play state button read it back.
            go.GetComponent<Button>().image = go.GetComponent<Image>();
            return go.GetComponent<Button>();
        }

        /// <summary>A UI image whose sprite of that name comes from the language's UI atlas.</summary>
        private static void UILabel(GameObject go, SpriteAtlas atlas, string spriteName)
        {
            // The sprite is set before LocalizedUIImage is added, so the image shows the UI atlas
            // sprite from the start.
            go.GetComponent<Image>().sprite = atlas.GetSprite(spriteName);
            Add<LocalizedUIImage>(go, "targetImage", go.GetComponent<Image>());
        }

        private static SoundtrackTimeViewer TimeViewer(string name, Transform parent)
        {
            // A Text object whose component becomes the viewer's timeText.
            GameObject go = UI(name, parent, typeof(Text));
            return Add<SoundtrackTimeViewer>(go, "timeText", go.GetComponent<Text>());
        }
    }
}
