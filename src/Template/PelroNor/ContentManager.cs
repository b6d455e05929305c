/*
 * Loads task content from JSON files into one shuffled list and answers lookups against it.
 * Settings lists content sets by description, and LoadTaskSets loads each of the five known task
 * types whose set has loadSet on. Each file path is built from the data manager's content folder
 * and, unless singleLanguageFile is set, a separator and language suffix. RecycleTasks then tags
 * every loaded task with its set type name, merges them into allTasks and shuffles the list.
 * GetTasks, ReturnTaskByTaskId and ReturnSprite read from that list or the images folder, so
 * Construct and LoadTaskSets must run before them.
 */
using System.Collections.Generic;
using Template.Helpers;
using UnityEngine;
using Zenject;
using System.Linq;
using System;


namespace Template.PelroNor
{
    public class ContentManager
    {
        [Serializable]
        public class Settings
        {
            public bool debugOn;
            public bool singleLanguageFile;
            public List<ContentSet> contentSets = new List<ContentSet>();

            [Serializable] 
            public class ContentSet
            {
                public string description;
                public string baseFileName;
                public bool loadSet;
            }

            public int unitsPerLevel, totalLevels;

            public ContentSet ReturnContentSet(string description)
            {
                // Returns the first set with that description, or null when none matches.
                return contentSets.FirstOrDefault(item => item.description == description);
            }
        }

        [Inject]
        public void Construct(DataManager dataManager, Settings settings)
        {
            this.dataManager = dataManager;
            this.settings = settings;
        }

        public DataManager dataManager;
        public Unit.Settings selectedUnitSettings;
        public Settings settings;

        private TaskSets taskSets;

        public List<TaskGenericType> allTasks = new List<TaskGenericType>();

        public void LoadTaskSets()
        {
            // A new TaskSets on every call, so sets read by an earlier load are dropped.
            taskSets = new TaskSets();

            if (LoadTaskTypeByDescription("trueFalse"))
            {
                // ReturnContentSet is reached only after LoadTaskTypeByDescription found an entry
                // with this description, so it returns a set here; the other four types follow the
                // same pattern.
                taskSets.trueFalseSets = Tools.LoadDataModelFromJsonFile(taskSets.trueFalseSets, PrepareFilePath(settings.ReturnContentSet("trueFalse").baseFileName));
            }

            if (LoadTaskTypeByDescription("multipleChoice"))
            {
                taskSets.multipleChoiceSets = Tools.LoadDataModelFromJsonFile(taskSets.multipleChoiceSets, PrepareFilePath(settings.ReturnContentSet("multipleChoice").baseFileName));
            }

            if (LoadTaskTypeByDescription("decisionTree"))
            {
                taskSets.decisionTreeSets = Tools.LoadDataModelFromJsonFile(taskSets.decisionTreeSets, PrepareFilePath(settings.ReturnContentSet("decisionTree").baseFileName));
            }

            if (LoadTaskTypeByDescription("memory"))
            {
                taskSets.memorySets = Tools.LoadDataModelFromJsonFile(taskSets.memorySets, PrepareFilePath(settings.ReturnContentSet("memory").baseFileName));
            }

            if (LoadTaskTypeByDescription("drag"))
            {
                taskSets.dragSets = Tools.LoadDataModelFromJsonFile(taskSets.dragSets, PrepareFilePath(settings.ReturnContentSet("drag").baseFileName));
            }

            // Merging and shuffling run after all files are read, so allTasks reflects only this
            // call's loads.
            RecycleTasks();
        }

        private bool LoadTaskTypeByDescription (string description)
        {
            // True only if some entry has both this description and loadSet on; a description with
            // no entry counts as not loaded.
            return settings.contentSets.FirstOrDefault(item => (item.loadSet && item.description == description)) != null;
        }

        private void RecycleTasks()
        {
            // Replacing the list means a second load does not add the same tasks twice.
            allTasks = new List<TaskGenericType>();

            if (taskSets.trueFalseSets != null)
            {
                foreach (var item in taskSets.trueFalseSets)
                {
                    // Every task from this set gets the tag TrueFalseSet; the other four loops do
                    // the same with their own names.
                    item.taskTypeSet = "TrueFalseSet";
                    allTasks.Add(item);
                }
            }

            if (taskSets.multipleChoiceSets != null)
            {
                foreach (var item in taskSets.multipleChoiceSets)
                {
                    item.taskTypeSet = "MultipleChoiceSet";
                    allTasks.Add(item);
                }
            }

            if (taskSets.decisionTreeSets != null)
            {
                foreach (var item in taskSets.decisionTreeSets)
                {
                    item.taskTypeSet = "DecisionTreeSet";
                    allTasks.Add(item);
                }
            }

            if (taskSets.memorySets != null)
            {
                foreach (var item in taskSets.memorySets)
                {
                    item.taskTypeSet = "MemorySet";
                    allTasks.Add(item);
                }
            }

            if (taskSets.dragSets != null)
            {
                foreach (var item in taskSets.dragSets)
                {
                    item.taskTypeSet = "DragSet";
                    allTasks.Add(item);
                }
            }

        //shuffle tasks
            allTasks.Shuffle();
        }

        public List<TaskGenericType> GetTasks(int categoryId, int levelId)
        {
            // Matches both category and level and returns a new list in the shuffled order from
            // RecycleTasks; no match gives an empty list.
            return allTasks.Where(item => item.categoryId == categoryId && item.levelId == levelId).ToList();
        }

        public TaskGenericType ReturnTaskByTaskId(int taskId)
        {
            // First task with that id, or null; if ids repeat, the first in shuffled order wins.
            return allTasks.FirstOrDefault(item => item.taskId == taskId);
        }

        public Sprite ReturnSprite(string filename)
        {
            // An empty filename returns null before any resource load is tried.
            if (filename.IsNullOrEmpty())
            {
                return null;
            }
            return Tools.LoadResourceSprite(dataManager.ReturnFolderPath(PathFolderType.images) + filename);
        }

        private string PrepareFilePath(string baseFilename)
        {
            // Example: with content folder path P, base name quiz, separator _ and language en,
            // the result is P + quiz_en; with singleLanguageFile on it is P + quiz.
            return dataManager.ReturnFolderPath(PathFolderType.content) + baseFilename + (settings.singleLanguageFile ? "" : dataManager.settings.fileNameSeparator + dataManager.settings.language);
        }
    }
}
