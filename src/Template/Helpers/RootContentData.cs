/*
 * Wrapper whose single contentData field holds the content record.
 */
namespace Template.Helpers
{
    public class RootContentData
    {
        public ContentData contentData;
    }
}
