/*
 * Content record holding an id and its list of quiz items.
 */
using System.Collections.Generic;

namespace Template.Helpers
{
    public class ContentData : DbItem
    {
        public int contentId;
        public List<Item> items;
    }
}
