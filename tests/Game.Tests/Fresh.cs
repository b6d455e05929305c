using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Each test starts from an empty scene, its own save folder and a running engine.</summary>
    public abstract class Fresh : System.IDisposable
    {
        protected readonly string saveFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests", System.Guid.NewGuid().ToString("N"));

        protected Fresh()
        {
            Engine.Reset();
            Application.persistentDataPath = saveFolder;
            Debug.printToConsole = false;
            Engine.ActivateScene();
        }

        public void Dispose()
        {
            if (System.IO.Directory.Exists(saveFolder)) System.IO.Directory.Delete(saveFolder, true);
        }
    }
}
