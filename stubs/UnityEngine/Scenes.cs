// Stand-in for UnityEngine.SceneManagement: scenes are host code registered by build index; a load replaces the
// scene's objects (all but DontDestroyOnLoad ones and prefabs) on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(int buildIndex, string name)
        {
            this.buildIndex = buildIndex;
            this.name = name;
        }

        public int buildIndex { get; }
        public string name { get; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => Engine.ActiveScene;

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            if (!Engine.Scenes.TryGetValue(sceneBuildIndex, out var scene))
            {
                Debug.LogError($"Scene with build index {sceneBuildIndex} couldn't be loaded because it has not been registered.");
                return null;
            }
            var operation = new Engine.SceneLoad(scene);
            Engine.PendingOperations.Add(operation);
            return operation;
        }

        public static void LoadScene(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex);

        public static void LoadScene(string sceneName)
        {
            foreach (var scene in Engine.Scenes.Values)
            {
                if (scene.Name == sceneName) { LoadSceneAsync(scene.BuildIndex); return; }
            }
            Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been registered.");
        }
    }
}

namespace UnityEngine
{
    internal static partial class Engine
    {
        internal sealed class SceneEntry
        {
            internal int BuildIndex;
            internal string Name;
            internal Action Build;
        }

        internal sealed class SceneLoad : AsyncOperation
        {
            private readonly SceneEntry m_Scene;
            internal SceneLoad(SceneEntry scene) { m_Scene = scene; }
            internal override void Execute() => SwitchScene(m_Scene);
        }

        internal static readonly Dictionary<int, SceneEntry> Scenes = new Dictionary<int, SceneEntry>();
        internal static Scene ActiveScene = new Scene(-1, "");

        // Build the scene's objects; Awake/OnEnable wait until the build is over, then run in creation order.
        internal static void BuildScene(SceneEntry scene)
        {
            ActiveScene = new Scene(scene.BuildIndex, scene.Name);
            DeferDepth++;
            try { scene.Build?.Invoke(); }
            catch (Exception e) { LogException(e); }
            finally { DeferDepth--; }
            if (DeferDepth == 0) ActivateWaitingObjects();
        }

        // The current scene's objects go at once (OnDisable, OnDestroy), then the new scene is built.
        internal static void SwitchScene(SceneEntry scene)
        {
            foreach (var go in Objects.ToArray())
            {
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null && go.m_Kind == RootKind.Scene) DestroyNow(go);
            }
            BuildScene(scene);
        }
    }
}
