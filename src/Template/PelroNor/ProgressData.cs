/*
 * Stores serializable progress as a current node id plus an ordered list of node entries, where
 * list order is the unlock sequence. The methods find the entry after a given node or lesson and
 * mark it available through ProgressUpdate, optionally moving currentNodeId with it.
 */
using System.Collections.Generic;
using System.Linq;
using Template.Helpers;
using UnityEngine;

namespace Template.PelroNor
{
    [System.Serializable]
    public class ProgressData
    {
        public int currentNodeId;
        public List<NodeProgress> nodes = new List<NodeProgress>();

        /// <summary>
        /// Returns null for a null list or no match; with duplicate ids the first entry wins.
        /// </summary>
        public NodeProgress ReturnNodeById(int nodeId)
        {
            if (nodes == null)
            {
                return null;
            }
            return nodes.FirstOrDefault(item => item.nodeId == nodeId);
        }

        public bool MakeNextNodeAvailable(NodeProgress currentNode, bool setCurrentNodeId, bool makeFirstGameAvailable, bool useStopNode = false, int stopNodeIndex = 0)
        {
            // A node not in the list gives IndexOf -1, so nextIndex becomes 0 and the first node
            // is unlocked.
            var nextIndex = nodes.IndexOf(currentNode) + 1;
            // stopNodeIndex is an exclusive bound: with stopNodeIndex 3, the node at index 2 being
            // current gives nextIndex 3, which fails.
            if ((!useStopNode && nextIndex < nodes.Count) || ((useStopNode) && (nextIndex < stopNodeIndex) && (nextIndex < nodes.Count)))
            {
                var nextNode = nodes[nextIndex];
                if (nextNode != null)
                {
                    ProgressUpdate.UpdateNodeState(nextNode, ItemState.available);
                    if (setCurrentNodeId)
                    {
                        currentNodeId = nextNode.nodeId;
                    }
                    // Only the first lesson of the newly available node is unlocked.
                    if (makeFirstGameAvailable && nextNode.lessons.Any())
                    {
                        ProgressUpdate.UpdateLessonState(nextNode.lessons[0], ItemState.available);
                    }
                    return true;
                }
            }
            else
            {
                Debug.Log($"Reached last/stop node index: "+ nextIndex);
            }
            return false;
        }

        public bool MakeNextLessonAvailable(LessonProgress lesson, NodeProgress node)
        {
            // As with nodes, a lesson not in the node gives nextIndex 0.
            var nextIndex = node.lessons.IndexOf(lesson) + 1;
            if (nextIndex < node.lessons.Count)
            {
                var nextGame = node.lessons[nextIndex];
                if (nextGame != null)
                {
                    ProgressUpdate.UpdateLessonState(nextGame, ItemState.available);
                    return true;
                }
            }
            return false;
        }
    }
}
