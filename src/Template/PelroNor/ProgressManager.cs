/*
 * Applies a lesson score to the ProgressData handed in through LoadProgressData.
 * UpdateProgressFromScore finds the node and lesson by id and keeps the higher of the old and new
 * stars. Depending on settings, it then marks the lesson complete and opens the next one, and
 * marks the node complete when the scored lesson is its last.
 */
using UnityEngine;
using Zenject;
using Template.Helpers;
using System;
using System.Linq;


namespace Template.PelroNor
{
    public class ProgressManager
    {
    private ProgressData progressData;
        private Settings settings;

        [Serializable]
        public class Settings
        {
            public bool debugOn;

            public bool lessonProgress;
            public bool nodeProgress;

            public bool useStopNode;
            public int stopNodeIndex = 0; //one ahead from actual node for unlock button; change if using TourSteps
        }

        private CommManager commManager;

        [Inject]
        public void Construct(Settings settings, CommManager commManager)
        {
            this.settings = settings;
            this.commManager = commManager;
        }

        public void LoadProgressData(ProgressData progressData)
        {
            // Must be called before UpdateProgressFromScore, which otherwise only warns.
            this.progressData = progressData;
        }

        public ProgressData ReturnProgressData()
        {
            return progressData;
        }

    /// <summary>
    /// Missing data or unknown ids log a warning and change nothing.
    /// </summary>
    public void UpdateProgressFromScore(int selectedNodeId, int selectedLessonId, int newStars, UserDataManager userDataManager)
        {
            if (progressData == null)
            {
                Debug.LogWarning("progressData not exist");
                return;
            }

            NodeProgress selectedNode = progressData.ReturnNodeById(selectedNodeId);
            if(selectedNode == null)
            {
                Debug.LogWarning(selectedNodeId + " node not exists in progressData");
                return;
            }
            LessonProgress selectedLesson = selectedNode.ReturnLessonById(selectedLessonId);
            if (selectedLesson == null)
            {
                Debug.LogWarning(selectedLessonId + " game not exists in progressData");
                return;
            }

            if (settings.debugOn) Debug.Log("nodeId: " + selectedNodeId + " lessonId: " + selectedLessonId + " new stars: " + newStars + " , previous score: " + selectedLesson.stars);

            // The best score is kept: 2 then 1 leaves 2, while 2 then 3 gives 3.
            if (selectedLesson.stars < newStars)
            {
                selectedLesson.stars = newStars;
            }

            if(settings.lessonProgress)
            {
                ProgressUpdate.UpdateLessonState(selectedLesson, ItemState.complete);
                progressData.MakeNextLessonAvailable(selectedLesson, selectedNode);
            }
            // Compared with the node's last lesson, so only scoring that lesson completes the
            // node, whatever state the earlier lessons are in.
            if (settings.nodeProgress && selectedLesson == selectedNode.lessons.Last())
            {
                ProgressUpdate.UpdateNodeState(selectedNode, ItemState.complete);
            }
        }
    }
}
