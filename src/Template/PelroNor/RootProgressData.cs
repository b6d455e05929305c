/*
 * Wraps ProgressData in a progressData field, the shape SceneStateResults posts and reads back;
 * the empty constructor gives a blank target for reading.
 */
using Template.Helpers;

namespace Template.PelroNor
{
    [System.Serializable]
    public class RootProgressData
    {
        public ProgressData progressData;

        public RootProgressData()
        {
        }

        public RootProgressData(ProgressData progressData)
        {
            this.progressData = Tools.CloneJson(progressData);
        }
    }
}
