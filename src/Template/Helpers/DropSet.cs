/*
 * Pairs a dragged item with the zone it was dropped on, and is the payload sent to the reporter.
 */
namespace Template.Helpers
{
    public class DropSet
    {
        public DragHandler dragHandler;
        public DropZone    dropZone;

        public DropSet() { }

        public DropSet(DragHandler dragHandler, DropZone dropZone) {
            this.dragHandler = dragHandler;
            this.dropZone    = dropZone;
        }
    }
}
