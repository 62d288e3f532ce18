// Stand-in for Unity's scene loading: the example registers each scene's layout in code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> layouts = new Dictionary<string, Action>();
        static Scene active;

        // Stand-in only: what a scene file holds, laid out by code.
        public static void Register(string sceneName, Action layout) => layouts[sceneName] = layout;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName)
        {
            if (!layouts.TryGetValue(sceneName, out var layout)) throw new ArgumentException($"Scene '{sceneName}' is not registered");
            foreach (var root in GameObject.all.Where(g => g.transform.parent == null && !g.kept).ToList()) Object.Destroy(root);
            active = new Scene { name = sceneName };
            layout();
        }
    }
}
