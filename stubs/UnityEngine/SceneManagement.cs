// Stand-in for Unity's UnityEngine.SceneManagement: loading runs the scene builder that the host registered (Host.RegisterScene).
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Progress rises to 0.9 over frames; once allowSceneActivation is set the old scene goes and the builder runs.</summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            AsyncOperation op = new AsyncOperation { sceneIndex = sceneBuildIndex };
            Engine.asyncOps.Add(op);
            return op;
        }
    }
}
