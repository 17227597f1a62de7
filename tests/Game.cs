using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Seldalia.AppCommon.System;
using Seldalia.FS03Common.Init;
using Seldalia.Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Seldalia.Tests
{
    /// <summary>
    /// Starts the game the way the player does, in simulated time, on a clean engine, clean
    /// singletons and a fresh data folder. The stand-ins' state is global, so tests run one at a time.
    /// </summary>
    public static class Game
    {
        public const float Frame = 1f / 60f;

        public static readonly List<string> Log = new List<string>();

        static Game()
        {
            Debug.logged += (type, text) => Log.Add(type + ": " + text);
        }

        public static InputCommands Input { get; private set; } = new InputCommands();

        /// <summary>A clean engine with the build list registered; nothing started.</summary>
        public static void Reset(RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
        {
            EngineLoop.Reset();
            Log.Clear();
            Input = new InputCommands();
            Steamworks.SteamApps.SetSubscribedForTest(false);
            foreach (Type type in new[] { typeof(Singleton<>).Assembly, typeof(InitSceneController).Assembly }.SelectMany(a => a.GetTypes()))
            {
                if (type.IsAbstract || type.ContainsGenericParameters || !IsSingleton(type)) continue;
                typeof(Singleton<>).MakeGenericType(type).GetProperty("Instance").SetValue(null, Activator.CreateInstance(type, true));
            }
            typeof(InitSceneController).GetField("nextSceneId", BindingFlags.Static | BindingFlags.NonPublic)
                .SetValue(null, FS03Common.System.FS03CommonConstant.SceneId.SplashScreenScene);
            string data = Path.Combine(Path.GetTempPath(), "fs03-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            Application.persistentDataPath = data;
            Resources.RootPath = null;
            Scenes.Setup(platform);
        }

        private static bool IsSingleton(Type type)
        {
            for (Type t = type.BaseType; t != null; t = t.BaseType)
            {
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Singleton<>)) return true;
            }
            return false;
        }

        /// <summary>Starts from a scene as the player does; paid sets the Steam stand-in's answer by this test's own call.</summary>
        public static void Start(string scene = "InitScene", bool paid = false, RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
        {
            Reset(platform);
            Steamworks.SteamApps.SetSubscribedForTest(paid);
            EngineLoop.Start(Scenes.IndexOf(scene));
        }

        /// <summary>Starts paid and runs until the scene is loaded and its fade is over.</summary>
        public static void Open(string scene, RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
        {
            Start(scene, true, platform);
            RunUntil(() => ActiveScene == scene && !IsLoading);
            Run(0.5f);
        }

        public static string ActiveScene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

        public static bool IsLoading => (bool)typeof(Seldalia.AppCommon.SceneLoad.SceneLoadManager)
            .GetProperty("IsSceneLoading", BindingFlags.Instance | BindingFlags.NonPublic)
            .GetValue(SingletonMonoBehaviour<Seldalia.AppCommon.SceneLoad.SceneLoadManager>.Instance);

        /// <summary>Lets game time pass, frame by frame.</summary>
        public static void Run(float seconds) => EngineLoop.Run(seconds, Frame);

        /// <summary>Runs frames until the condition holds; fails after the limit.</summary>
        public static void RunUntil(Func<bool> condition, float limitSeconds = 30f)
        {
            for (float t = 0; !condition(); t += Frame)
            {
                Assert.True(t < limitSeconds, "timed out; log:\n" + string.Join("\n", Log.TakeLast(30)));
                EngineLoop.Step(Frame);
            }
        }

        /// <summary>Types player input commands, each followed by a few frames (a wait by its time).</summary>
        public static void Type(params string[] lines)
        {
            foreach (string line in lines)
            {
                Input.Execute(line);
                for (int i = 0; i < 3 || Input.IsWaiting; i++)
                {
                    Input.BeforeFrame();
                    EngineLoop.Step(Frame);
                }
            }
        }

        /// <summary>Runs game code on the loop (as the engine calls it) and steps until its task ends.</summary>
        public static T Await<T>(Func<Task<T>> work)
        {
            Task<T> task = null;
            EngineLoop.Post(() => task = work());
            RunUntil(() => task != null && task.IsCompleted);
            return task.Result;
        }

        public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

        public static T Get<T>(object target, string member)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                FieldInfo field = type.GetField(member, flags);
                if (field != null) return (T)field.GetValue(target);
                PropertyInfo property = type.GetProperty(member, flags);
                if (property != null) return (T)property.GetValue(target);
            }
            throw new MissingMemberException(target.GetType().FullName, member);
        }

        public static bool Logged(string text) => Log.Any(line => line.Contains(text));
    }
}
