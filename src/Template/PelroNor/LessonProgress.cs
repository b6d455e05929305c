namespace Template.PelroNor
{
    /// <summary>
    /// Progress of one lesson (task) in a node. lessonId equals the task's taskId in the content
    /// files; stars holds the task's points.
    /// </summary>
    [System.Serializable]
    public class LessonProgress
    {
        public int lessonId;
        public string gameState;
        public float stars;
    }
}
