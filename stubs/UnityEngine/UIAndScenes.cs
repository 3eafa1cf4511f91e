// Stand-in for Unity's UI text and scene manager; see Engine.cs.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scenes that build indexes count in: a name and the code that builds it.
        public static readonly List<(string name, System.Action build)> buildSettings = new List<(string, System.Action)>();
        public static void LoadScene(int sceneBuildIndex) => Engine.load = sceneBuildIndex;
        public static void LoadScene(string sceneName) => LoadScene(buildSettings.FindIndex(s => s.name == sceneName));
    }
}
