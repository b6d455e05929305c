using System.Collections.Generic;
using System.Linq;

namespace Template.PelroNor
{
    /// <summary>
    /// Progress of one unit (node) in ProgressData: its state, badge and lessons. nodeId equals
    /// the unit's unitId; the node's level and category travel with it in the progress JSON.
    /// </summary>
    [System.Serializable]
    public class NodeProgress
    {
        public int nodeId;
        public int level;
        public int categoryId;
        public string nodeState;
        public string bonusType;
        public List<LessonProgress> lessons = new List<LessonProgress>();

        public LessonProgress ReturnLessonById(int id)
        {
            return lessons.FirstOrDefault(lesson => lesson.lessonId == id);
        }

        public int Level()
        {
            return level;
        }

        public int CategoryId()
        {
            return categoryId;
        }
    }
}
