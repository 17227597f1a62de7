/*
 * Checks that the asset load manager shares one TextAsset per path while references remain, and
 * makes a new one once they fall to zero. It also checks that a missing path or a cancelled token
 * gives null. Load runs LoadAsset through Game.Await and returns its result. The constructor runs
 * before each test, resetting the game and pointing Resources at the test data folder.
 */
using System.IO;
using System.Threading;
using Seldalia.AppCommon.AssetLoader;
using Seldalia.AppCommon.System;
using UnityEngine;
using Xunit;

namespace Seldalia.Tests
{
    /// <summary>Job 16: assets are shared per path, counted, and released at zero references.</summary>
    public class AssetLoadTests
    {
        private const string Path = "Loading/Sample";

        private static AssetLoadManager Manager => Singleton<AssetLoadManager>.Instance;

        private static TextAsset Load(string path = Path, CancellationToken token = default)
        {
            return Game.Await(() => Manager.LoadAsset<TextAsset>(path, token));
        }

        public AssetLoadTests()
        {
            Game.Reset();
            // The expected "sample" text and the missing path at the later check are both looked
            // up under this folder beside the test binaries.
            Resources.RootPath = System.IO.Path.Combine(System.AppContext.BaseDirectory, "Data", "Resources");
        }

        [Fact]
        public void LoadsAreSharedCountedAndReleasedAtZero()
        {
            TextAsset first = Load();
            Assert.Equal("sample", first.text);
            Assert.Same(first, Load());

            Manager.RemoveAssetReference(Path);
            Assert.Same(first, Load());

            // Two loads, one removal and a third load leave two references, so these two removals
            // reach zero and the next load must build a new asset.
            Manager.RemoveAssetReference(Path);
            Manager.RemoveAssetReference(Path);
            Assert.NotSame(first, Load());
        }

        [Fact]
        public void MissingAssetAndCancelledLoadGiveNull()
        {
            Assert.Null(Load("Loading/Missing"));

            TextAsset kept = Load();
            var cancelled = new CancellationTokenSource();
            cancelled.Cancel();
            Assert.Null(Load(Path, cancelled.Token));

            // Only the load of kept is counted, so one removal reaches zero. Getting the same
            // instance back would show that the cancelled load had added a reference.
            Manager.RemoveAssetReference(Path);
            Assert.NotSame(kept, Load());
        }
    }
}
