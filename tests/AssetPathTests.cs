/*
 * Checks the resource paths that FS03CommonAssetPathManager builds from the names of the assets
 * wired into it. Manager resets the game, loads user data and builds a prefab carrying the manager
 * with each serialized asset field set. It instantiates the prefab while the background atlas
 * carries a test name, then puts the real name back. One test compares each path getter with its
 * expected text; the other shows that a background name without an underscore gives null and a log
 * line.
 */
using Seldalia.AppCommon.Localize;
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.UserData;
using Seldalia.FS03Common.System;
using Seldalia.Player;
using UnityEngine;
using UnityEngine.U2D;
using Xunit;

namespace Seldalia.Tests
{
    /// <summary>The asset paths that FS03CommonAssetPathManager builds from the assets its scene hands it.</summary>
    public class AssetPathTests
    {
        private static FS03CommonAssetPathManager Manager(string backgroundAtlasName)
        {
            Game.Reset();
            Singleton<UserDataManager>.Instance.LoadUserData();
            var background = SceneBuilder.Asset<SpriteAtlas>(Data.SoundtrackBackgroundAtlas);
            string name = background.name;
            // The name is restored right after Instantiate, and the assertions run only after
            // that. The manager must therefore take the name while it is instantiated, not when a
            // path is asked for.
            background.name = backgroundAtlasName;
            GameObject prefab = EngineLoop.BuildPrefab(() => new GameObject("FS03CommonAssetPathManager"));
            // Fields are given as name and value pairs and are set on the prefab, so the
            // instantiated copy starts with them.
            SceneBuilder.Add<FS03CommonAssetPathManager>(prefab,
                "targetUISpriteAtlas", SceneBuilder.Asset<SpriteAtlas>(Data.UIAtlas),
                "targetInputKeySpriteAtlas", SceneBuilder.Asset<SpriteAtlas>(Data.InputKeyAtlas),
                "targetCreditSpriteAtlas", SceneBuilder.Asset<SpriteAtlas>(Data.CreditAtlas),
                "targetCreditPageLayoutData", SceneBuilder.Asset<ScriptableObject>(Data.CreditPageLayoutData),
                "targetDialogInfoScriptableObject", SceneBuilder.Asset<ScriptableObject>(Data.DialogInfo),
                "targetSoundtrackUIAtlas", SceneBuilder.Asset<SpriteAtlas>(Data.SoundtrackUIAtlas),
                "targetSoundtrackBackgroundSpriteAtlas", background,
                "targetSoundMasterData", SceneBuilder.Asset<ScriptableObject>(Data.SoundMasterData));
            FS03CommonAssetPathManager manager = Object.Instantiate(prefab).GetComponent<FS03CommonAssetPathManager>();
            background.name = name;
            return manager;
        }

        [Fact]
        public void SoundtrackPathsAreBuiltFromTheAssetNames()
        {
            FS03CommonAssetPathManager manager = Manager("Background_0");
            string master = SceneBuilder.Asset<ScriptableObject>(Data.SoundMasterData).name;
            string names = SceneBuilder.Asset<SpriteAtlas>(Data.SoundtrackUIAtlas).name;

            Assert.Equal("Soundtrack/MasterData/_Common/" + master, manager.GetSoundMasterDataPath());
            Assert.Equal("Soundtrack/SoundSources/Track", manager.GetSoundSourcePath("Track"));
            Assert.Equal("Soundtrack/ByteSoundSources/Track", manager.GetByteSoundSourcePath("Track"));
            Assert.Equal("UsingMipMaps/Soundtrack/SoundNames/_Common/" + names, manager.GetSoundtrackUISpriteAtlasPath());
            // From the name Background_0 and index 12, the text up to the underscore is kept and
            // 12 takes the place of 0, giving Background_12.
            Assert.Equal("Soundtrack/Background/_Common/Background_12", manager.GetSoundtrackBackgroundSpriteAtlasPath(12));
            // The built path must also lead to a real asset under Resources, not just match the
            // expected text.
            Assert.NotNull(Resources.Load<ScriptableObject>(manager.GetSoundMasterDataPath()));
        }

        [Fact]
        public void BackgroundNameWithoutUnderscoreGivesNull()
        {
            FS03CommonAssetPathManager manager = Manager("Background");

            // With no underscore in the name there is no part to keep, so no path is built, and a
            // log line naming the atlas is expected.
            Assert.Null(manager.GetSoundtrackBackgroundSpriteAtlasPath(1));
            Assert.True(Game.Logged("Background"));
        }
    }
}
