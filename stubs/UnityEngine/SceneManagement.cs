// Stand-in for the Unity engine: scenes from a build list that the host registers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal int handle;

        public string name { get; internal set; }
        public int buildIndex { get; internal set; }

        public bool IsValid() => handle != 0;

        public override bool Equals(object other) => other is Scene s && s.handle == handle;
        public override int GetHashCode() => handle;
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
    }

    public static class SceneManager
    {
        private static readonly List<(string name, Action build)> BuildList = new List<(string, Action)>();
        private static int nextHandle = 1;
        private static Scene activeScene;
        private static Scene buildingScene;
        private static int pendingIndex = -1;
        private static AsyncOperation pendingOperation;

        internal static readonly Scene DontDestroyOnLoadScene = new Scene { handle = -1, name = "DontDestroyOnLoad", buildIndex = -1 };

        internal static Scene SceneForNewObjects => buildingScene.IsValid() ? buildingScene : activeScene;

        /// <summary>Host: the build list, in build index order; <paramref name="build"/> makes the scene's objects.</summary>
        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            while (BuildList.Count <= buildIndex) BuildList.Add((null, null));
            BuildList[buildIndex] = (name, build);
        }

        public static Scene GetActiveScene() => activeScene;

        /// <summary>
        /// Only the active scene is compared here, unlike Unity, which searches every loaded scene.
        /// Any other name gives the default, invalid Scene, as Unity does when nothing matches.
        /// </summary>
        public static Scene GetSceneByName(string name) => activeScene.IsValid() && activeScene.name == name ? activeScene : default;

        public static void LoadScene(int sceneBuildIndex) => Request(sceneBuildIndex);

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Request(sceneBuildIndex);

        private static AsyncOperation Request(int index)
        {
            if (index < 0 || index >= BuildList.Count || BuildList[index].build == null)
            {
                Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            var operation = new AsyncOperation();
            if (pendingOperation != null) pendingOperation = null;
            pendingIndex = index;
            pendingOperation = operation;
            EngineLoop.Post(() =>
            {
                if (pendingOperation != operation) return;
                pendingOperation = null;
                pendingIndex = -1;
                UnloadActiveScene();
                LoadNow(index, operation);
            });
            return operation;
        }

        internal static bool TakePendingLoad(out int index, out AsyncOperation operation)
        {
            index = pendingIndex;
            operation = pendingOperation;
            pendingIndex = -1;
            pendingOperation = null;
            return operation != null;
        }

        internal static List<Component> BuildFirstScene(int index)
        {
            return Build(index);
        }

        private static List<Component> Build(int index)
        {
            var scene = new Scene { handle = nextHandle++, name = BuildList[index].name, buildIndex = index };
            activeScene = scene;
            buildingScene = scene;
            try { return EngineLoop.BuildScene(BuildList[index].build); }
            finally { buildingScene = default; }
        }

        internal static void LoadNow(int index, AsyncOperation operation)
        {
            List<Component> built = Build(index);
            EngineLoop.AwakeAll(built);
            operation.Complete();
        }

        internal static void UnloadActiveScene()
        {
            foreach (GameObject go in GameObject.Live.ToArray())
            {
                if (!go.isDestroyed && go.scene == activeScene && go.transform.parent == null) go.DestroyTree();
            }
            activeScene = default;
        }

        internal static void Reset()
        {
            activeScene = default;
            buildingScene = default;
            pendingIndex = -1;
            pendingOperation = null;
        }
    }
}
