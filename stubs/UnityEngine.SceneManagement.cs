// Stand-in for Unity's scene loading (UnityEngine.SceneManagement). A scene is code that creates its
// objects, registered by name as Build Settings would list it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string loadingScene;
        static AsyncOperation loading;

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            loadingScene = sceneName;
            return loading = new AsyncOperation();
        }

        // Called by Engine at the end of each frame. Progress rises to 0.9 and stays there until
        // activation is allowed; then the old scene goes, but for what DontDestroyOnLoad kept.
        internal static void Step()
        {
            if (loading == null) return;
            loading.progress = Math.Min(0.9f, loading.progress + 0.25f);
            if (loading.progress < 0.9f || !loading.allowSceneActivation) return;
            Engine.doomed.AddRange(Engine.objects.Where(o => !o.kept));
            Engine.Sweep();
            scenes[loadingScene]();
            loading.progress = 1f;
            loading.isDone = true;
            loading = null;
        }

        internal static void Reset() => loading = null;
    }
}
