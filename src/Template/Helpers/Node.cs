/*
 * Node record holding a state, a bonus type and lessons. ReturnLessonById returns the first lesson
 * with that id, or null.
 */
using System.Collections.Generic;
using System.Linq;

namespace Template.Helpers
{
	public class Node : DbItem
	{
		public int nodeId;
		public string nodeState;
		public string bonusType;
		public List<Lesson> lessons;

		public Lesson ReturnLessonById(int id)
		{
			return lessons.FirstOrDefault(lesson => lesson.lessonId == id);
		}
    }
}
