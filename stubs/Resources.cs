// Stand-in for Unity's Resources: reads the Resources folder copied beside the build. A ScriptableObject comes from
// path.json (serialized fields by name; a UnityEngine.Object field holds a Resources path), a Sprite or Texture2D is a
// blank placeholder for path.png.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public class AsyncOperation
    {
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        /// <summary>
        /// The asset is loaded before this returns, unlike Unity, whose request finishes on a later
        /// frame.
        /// </summary>
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest { asset = Load<T>(path) };

        public static void UnloadAsset(Object assetToUnload)
        {
            if (assetToUnload is GameObject || assetToUnload is Component)
                throw new ArgumentException("UnloadAsset may only be used on individual assets");
            assetToUnload.destroyed = true;
        }

        static Object Load(string path, Type type)
        {
            if (loaded.TryGetValue(path, out var cached) && cached && type.IsInstanceOfType(cached)) return cached;
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            Object asset = null;
            if (typeof(ScriptableObject).IsAssignableFrom(type) && File.Exists(file + ".json"))
                asset = (Object)Fill(Activator.CreateInstance(type), JsonDocument.Parse(File.ReadAllText(file + ".json")).RootElement);
            else if (type.IsAssignableFrom(typeof(Sprite)) && File.Exists(file + ".png")) asset = new Sprite();
            else if (type.IsAssignableFrom(typeof(Texture2D)) && File.Exists(file + ".png")) asset = new Texture2D();
            if (asset is null) return null;
            asset.name = Path.GetFileName(path);
            return loaded[path] = asset;
        }

        static object Fill(object target, JsonElement json)
        {
            foreach (var field in Object.SerializedFields(target.GetType()))
            {
                // An auto-property's backing field is stored under the property's name.
                var name = field.Name.StartsWith("<") ? field.Name.Substring(1, field.Name.IndexOf('>') - 1) : field.Name;
                if (json.TryGetProperty(name, out var value)) field.SetValue(target, Read(value, field.FieldType));
            }

            return target;
        }

        static object Read(JsonElement json, Type type)
        {
            if (json.ValueKind == JsonValueKind.Null) return null;
            if (typeof(Object).IsAssignableFrom(type)) return Load(json.GetString(), type);
            if (type == typeof(string)) return json.GetString();
            if (type.IsEnum) return Enum.Parse(type, json.ToString());
            if (type.IsPrimitive) return Convert.ChangeType(json.ToString(), type, CultureInfo.InvariantCulture);
            if (!typeof(IList).IsAssignableFrom(type)) return Fill(Activator.CreateInstance(type, true), json);
            var list = (IList)Activator.CreateInstance(type);
            foreach (var item in json.EnumerateArray()) list.Add(Read(item, type.GetGenericArguments()[0]));
            return list;
        }
    }
}
