// Stand-in for Unity's SceneManager (stubs/, not Unity's code): LoadScene asks the frame to load the
// scene at its end; the host registers the scenes' builders with Engine.RegisterScene.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) { Engine.RequestScene(sceneBuildIndex); }
    }
}
