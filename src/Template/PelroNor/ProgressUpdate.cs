using Template.Helpers;

namespace Template.PelroNor
{
    /// <summary>
    /// Writes an ItemState into node and lesson states as the UnitStatus names the rest of the
    /// game reads: available is unlock, complete is completed, locked and comingSoon are locked.
    /// </summary>
    public static class ProgressUpdate
    {
        public static void UpdateNodeState(NodeProgress node, ItemState state)
        {
            node.nodeState = ReturnUnitStatus(state).ToString();
        }

        public static void UpdateLessonState(LessonProgress lesson, ItemState state)
        {
            lesson.gameState = ReturnUnitStatus(state).ToString();
        }

        private static UnitStatus ReturnUnitStatus(ItemState state)
        {
            switch (state)
            {
                case ItemState.available:
                    return UnitStatus.unlock;
                case ItemState.complete:
                    return UnitStatus.completed;
                default:
                    return UnitStatus.locked;
            }
        }
    }
}
