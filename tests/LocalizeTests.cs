/*
 * Checks that dialogs and images follow the selected language, which the game takes from the
 * process culture. Each test boots a scene through Game, then reads dialog text, which background
 * objects are active, image sprites and the asset loader's reference counts to see what the game
 * loaded. InCulture sets the culture around a test and restores it in a finally block, so one
 * test's culture cannot carry into the next even when an assertion throws. Reference counts come
 * from a non-public dictionary of the AssetLoadManager, read by reflection.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Seldalia.AppCommon.AssetLoader;
using Seldalia.AppCommon.CommonDialog;
using Seldalia.AppCommon.Localize;
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.UserData;
using Seldalia.Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Seldalia.Tests
{
    /// <summary>Jobs 13 and 15: dialogs and images in the selected language, from the system's.</summary>
    public class LocalizeTests
    {
        private static CommonDialogManager Dialogs => CommonDialogManager.Instance;

        private static void InJapanese(Action test) => InCulture("ja-JP", test);

        /// <summary>
        /// Saves both the culture and the UI culture as one tuple before changing them, so both can
        /// be put back together afterwards.
        /// </summary>
        private static void InCulture(string name, Action test)
        {
            (CultureInfo culture, CultureInfo uiCulture) = (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture);
            try
            {
                // Both are set to the same culture, so game code that reads either one sees the
                // same language.
                CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo(name);
                test();
            }
            finally
            {
                (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture) = (culture, uiCulture);
            }
        }

        /// <summary>
        /// Relies on GameObject.Find returning only active objects, so a closed or hidden dialog
        /// part counts as not shown.
        /// </summary>
        private static bool Active(string name) => GameObject.Find(name) != null;

        /// <summary>
        /// Game.Get walks the type and its base types, trying a field and then a property by name.
        /// A path missing from the cache counts as 0 rather than throwing, so an atlas that was
        /// never loaded and one whose entry has been removed read the same.
        /// </summary>
        private static int References(string path)
        {
            var caches = Game.Get<Dictionary<string, ResourceCacheModel>>(Singleton<AssetLoadManager>.Instance, "ResourceCaches");
            return caches.TryGetValue(path, out ResourceCacheModel cache) ? cache.ReferenceCount : 0;
        }

        /// <summary>Spanish in Mexico takes the branch that selects Mexican Spanish.</summary>
        [Theory]
        [InlineData("ja-JP", "Japanese", "タイトルに戻りますか。")]
        [InlineData("es-MX", "MexicanSpanish", "¿Regresar a la pantalla de título?")]
        public void EachDialogShowsTheMessageAndBackgroundOfTheSelectedLanguage(string culture, string language, string backToTop) => InCulture(culture, () =>
        {
            Game.Open("SplashScreenScene");
            // Each Debug message is stored as "type: text", hence the "Log: " prefix;
            // Assert.Contains on a list needs an exact match of one whole entry.
            Assert.Contains("Log: Dialog/MasterData/" + language + "/DialogMasterData", Game.Log);
            var master = (CommonDialogMasterData)SceneBuilder.Asset<ScriptableObject>("Dialog/MasterData/" + language + "/DialogMasterData");
            // The master must name one distinct dialog type fewer than the enum has members; for
            // example, with six members it must cover five. The manager reports None when no
            // dialog is open.
            Assert.Equal(Enum.GetValues(typeof(CommonDialogType)).Length - 1, master.DialogInfoArray.Select(info => info.DialogType).Distinct().Count());

            foreach (CommonDialogMaster info in master.DialogInfoArray)
            {
                // Each dialog is opened over the previous one without closing it, and an empty
                // callback is enough because no button is pressed here.
                Dialogs.Open(info.DialogType, new CommonDialogModel(() => { }));
                Assert.Equal(info.Message, GameObject.Find("DialogMessage").GetComponent<Text>().text);
                // Together with the next check, exactly one background matches the master's type;
                // a type set to neither would need both to be inactive.
                Assert.Equal(info.BackgroundType == DialogBackgroundType.Small, Active("SmallBackground"));
                Assert.Equal(info.BackgroundType == DialogBackgroundType.Large, Active("LargeBackground"));
            }
            // One fixed message per language makes the test fail if another language's master was
            // loaded, even one whose own entries agree with what is shown.
            Assert.Equal(backToTop, master.DialogInfoArray.First(info => info.DialogType == CommonDialogType.BackToTop).Message);
        });

        [Fact]
        public void ButtonsCloseTheDialogThenRunTheirAction()
        {
            Game.Open("SplashScreenScene");
            var calls = new List<string>();
            // The first callback belongs to the first button and the second to DialogButton2,
            // which is why clicking DialogButton2 records only "no".
            Dialogs.Open(CommonDialogType.BackToTop, new CommonDialogModel(() => calls.Add("yes"), () => calls.Add("no")));
            Game.Type("click DialogButton2");
            Assert.Equal(new[] { "no" }, calls);
            Assert.Equal(CommonDialogType.None, Dialogs.OpeningDialogType);
            Assert.False(Active("DialogWindow"));

            // The second callback opens another dialog. If the close ran after the action, it
            // would close this new dialog too, so the quit dialog still being open shows that the
            // close came first.
            Dialogs.Open(CommonDialogType.BackToTop, new CommonDialogModel(() => calls.Add("yes"),
                () => Dialogs.Open(CommonDialogType.ApplicationQuit, new CommonDialogModel(() => calls.Add(Dialogs.OpeningDialogType.ToString())))));
            Game.Type("Navigate 1 0", "Submit");
            Assert.Equal(CommonDialogType.ApplicationQuit, Dialogs.OpeningDialogType);
            Assert.True(Active("DialogButton1"));
            Assert.False(Active("DialogButton2"));

            Game.Type("Submit");
            // The quit callback records the open dialog type at the moment it runs; "None" shows
            // that the dialog had already closed, and no "yes" was ever added.
            Assert.Equal(new[] { "no", "None" }, calls);
            Assert.False(Active("DialogWindow"));
        }

        [Fact]
        public void UIImageTakesItsSpriteFromTheLanguageAtlasAndALanguageChangeSwapsTheAtlas() => InJapanese(() =>
        {
            const string japanese = "UsingMipMaps/LocalizedUI/Japanese/UISpriteAtlas", english = "UsingMipMaps/LocalizedUI/English/UISpriteAtlas";
            Game.Open("SoundtrackScene");
            var image = GameObject.Find("SoundtrackTitle").GetComponent<LocalizedUIImage>();
            // LoadAssetPath is non-public and is read by reflection through Game.Get.
            Assert.Equal(japanese, Game.Get<string>(image, "LoadAssetPath"));
            Assert.Equal("SoundtrackTitle", image.GetComponent<Image>().sprite.name);
            Assert.Equal(1f, image.GetComponent<Image>().color.a);

            // The count is taken before the switch rather than assumed to be 1, so the check holds
            // however many other objects share the Japanese atlas.
            int references = References(japanese);
            Singleton<UserDataManager>.Instance.SelectedLocalizeLanguage = LocalizeLanguage.English;
            // Posting runs the relocalize on the engine loop, as the engine would call it, and the
            // 0.1 s gives it frames to finish.
            EngineLoop.Post(image.LocalizeImage);
            Game.Run(0.1f);
            Assert.Equal(english, Game.Get<string>(image, "LoadAssetPath"));
            // The Japanese count drops by one and the English count becomes 1; for example, 2
            // before gives (1, 1).
            Assert.Equal((references - 1, 1), (References(japanese), References(english)));
            Assert.Equal("SoundtrackTitle", image.GetComponent<Image>().sprite.name);

            // A language whose atlas is missing leaves the image clear, with no exception.
            Resources.RootPath = Path.Combine(AppContext.BaseDirectory, "Data");
            // The root path moves to the test data first, so this atlas lookup goes there.
            Singleton<UserDataManager>.Instance.SelectedLocalizeLanguage = LocalizeLanguage.French;
            EngineLoop.Post(image.LocalizeImage);
            Game.Run(0.1f);
            // The image loses its sprite and its alpha drops to 0, rather than keeping the English
            // sprite.
            Assert.Equal((null, 0f), (image.GetComponent<Image>().sprite, image.GetComponent<Image>().color.a));
            // The log stores exceptions as "Exception: text", so this prefix finds any exception
            // logged during the load.
            Assert.DoesNotContain(Game.Log, line => line.StartsWith("Exception"));
        });

        [Fact]
        public void TitleImageTakesItsSpriteFromTheTitleAtlasOnceTitleDataIsGiven() => InJapanese(() =>
        {
            // The boot runs for a second before the title data is given, so the image must pick up
            // data that arrives after startup.
            Game.Start();
            Game.Run(1f);
            Resources.RootPath = Path.Combine(AppContext.BaseDirectory, "Data");
            // The atlas path is built from CommonPath, the language and Name: "Title" with
            // Japanese and "TitleSpriteAtlas" gives "Title/Japanese/TitleSpriteAtlas".
            Singleton<AssetPathManager>.Instance.SetTitleData(new AssetDataModel { CommonPath = "Title", Name = "TitleSpriteAtlas" });
            GameObject go = SceneBuilder.UI("Title", null, typeof(Image));
            go.GetComponent<Image>().sprite = Resources.Load<UnityEngine.U2D.SpriteAtlas>("Title/Japanese/TitleSpriteAtlas").GetSprite("TitleLogo");
            // The component is added with its targetImage set to the object's own Image, after the
            // title data is in place.
            var image = SceneBuilder.Add<LocalizedTitleImage>(go, "targetImage", go.GetComponent<Image>());
            Game.Run(0.1f);

            Assert.Equal("Title/Japanese/TitleSpriteAtlas", Game.Get<string>(image, "LoadAssetPath"));
            Assert.Equal("TitleLogo", go.GetComponent<Image>().sprite.name);
            Assert.Equal(1f, go.GetComponent<Image>().color.a);
        });
    }
}
