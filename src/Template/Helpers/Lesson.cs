/*
 * Lesson record that links an id to its game, pages and content.
 */
using System.Collections.Generic;

namespace Template.Helpers
{
    public class Lesson : DbItem
    {
        public int lessonId;
        public Game game;
        public List<string> pages;
        public ContentData contentData;
	}
}
