// Stand-in for Unity's asset side: Resources (data files under <program folder>/Resources/<path>.json, loaded on a
// later frame), AsyncOperation/ResourceRequest, Sprite, Texture, RenderTexture and the U2D SpriteAtlas.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.U2D;

namespace UnityEngine
{
    // Completes in the first frame after the one it was started in (the frame's async-work step).
    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> m_Completed;
        internal int m_StartFrame;

        internal AsyncOperation() { m_StartFrame = Engine.FrameCount; }

        public bool isDone { get; private set; }

        // A handler added after completion runs at once.
        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone) Call(value);
                else m_Completed += value;
            }
            remove => m_Completed -= value;
        }

        internal virtual void Execute() { }

        internal void Complete()
        {
            if (isDone) return;
            try { Execute(); }
            catch (Exception e) { Engine.LogException(e); }
            isDone = true;
            var handlers = m_Completed;
            m_Completed = null;
            if (handlers == null) return;
            foreach (Action<AsyncOperation> handler in handlers.GetInvocationList()) Call(handler);
        }

        private void Call(Action<AsyncOperation> handler)
        {
            try { handler(this); }
            catch (Exception e) { Engine.LogException(e); }
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        private readonly string m_Path;
        private Object m_Asset;

        internal ResourceRequest(string path) { m_Path = path; }

        // Reading it before the load is done finishes the load now (as Unity stalls for it).
        public Object asset
        {
            get
            {
                if (!isDone) { Engine.PendingOperations.Remove(this); Complete(); }
                return m_Asset;
            }
        }

        internal override void Execute() => m_Asset = Engine.LoadAssetFile(m_Path);
    }

    public static class Resources
    {
        public static ResourceRequest LoadAsync(string path)
        {
            var request = new ResourceRequest(path);
            Engine.PendingOperations.Add(request);
            return request;
        }

        // The next load of that path reads the file again.
        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var key in Engine.LoadedAssets.Where(p => p.Value.TryGetTarget(out var a) && ReferenceEquals(a, assetToUnload)).Select(p => p.Key).ToArray())
            {
                Engine.LoadedAssets.Remove(key);
            }
        }

        // Drops loaded assets nothing refers to any more.
        public static AsyncOperation UnloadUnusedAssets()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            foreach (var key in Engine.LoadedAssets.Where(p => !p.Value.TryGetTarget(out _)).Select(p => p.Key).ToArray())
            {
                Engine.LoadedAssets.Remove(key);
            }
            var operation = new AsyncOperation();
            Engine.PendingOperations.Add(operation);
            return operation;
        }
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    // A blank placeholder that keeps its name and where it came from (an atlas's Resources path or name).
    public class Sprite : Object
    {
        internal readonly string m_Source;

        public Sprite(string name, string atlasName = null)
        {
            this.name = name;
            m_Source = atlasName;
        }
    }

    internal static partial class Engine
    {
        internal static readonly List<AsyncOperation> PendingOperations = new List<AsyncOperation>();
        internal static readonly Dictionary<string, WeakReference<Object>> LoadedAssets = new Dictionary<string, WeakReference<Object>>();

        // Scene loads and Resources loads started in an earlier frame, in the order they were started.
        internal static void CompletePendingOperations()
        {
            foreach (var operation in PendingOperations.ToArray())
            {
                if (HasQuit) return;
                if (operation.m_StartFrame >= FrameCount || !PendingOperations.Remove(operation)) continue;
                operation.Complete();
            }
        }

        // {"type": "SpriteAtlas", "sprites": [...]} or {"type": "<ScriptableObject type>", "data": {...}}; null when missing.
        internal static Object LoadAssetFile(string path)
        {
            if (LoadedAssets.TryGetValue(path, out var loaded) && loaded.TryGetTarget(out var cached) && !Object.IsNull(cached)) return cached;
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file)) return null;
            var json = JObject.Parse(File.ReadAllText(file));
            var typeName = (string)json["type"];
            Object asset;
            if (typeName == "SpriteAtlas")
            {
                asset = new SpriteAtlas { m_SpriteNames = json["sprites"]?.ToObject<string[]>() ?? new string[0], m_Path = path };
            }
            else
            {
                var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName ?? "")).FirstOrDefault(t => t != null);
                if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type))
                {
                    Debug.LogError($"Resources: '{file}' names '{typeName}', which is not a ScriptableObject type.");
                    return null;
                }
                var scriptable = ScriptableObject.CreateInstance(type);
                JsonUtility.FromJsonOverwrite(json["data"]?.ToString(Formatting.None) ?? "{}", scriptable);
                asset = scriptable;
            }
            asset.name = Path.GetFileName(path);
            LoadedAssets[path] = new WeakReference<Object>(asset);
            return asset;
        }
    }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        internal string[] m_SpriteNames = new string[0];
        internal string m_Path;

        // A sprite named exactly `name` that remembers this atlas, or null when the atlas has no such sprite.
        public Sprite GetSprite(string name) =>
            Array.IndexOf(m_SpriteNames, name) < 0 ? null : new Sprite(name, m_Path ?? this.name);
    }
}
