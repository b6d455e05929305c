using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Template.Helpers;
using UnityEngine;
using UnityEngine.Networking;
using Zenject;
#pragma warning disable

namespace Template.PelroNor
{
    /// <summary>
    /// One list per task type. Each starts empty, so a JSON without that key leaves an empty list
    /// rather than null.
    /// </summary>
    [Serializable]
    public class TaskSets
    {
        public List<TrueFalseSet> trueFalseSets = new List<TrueFalseSet>();
        public List<MultipleChoiceSet> multipleChoiceSets = new List<MultipleChoiceSet>();
        public List<DecisionTreeSet> decisionTreeSets = new List<DecisionTreeSet>();
        public List<MemorySet> memorySets = new List<MemorySet>();
        public List<DragSet> dragSets = new List<DragSet>();
    }
    /////////////////////////////////////////////////////////////////
    // Tasks and Question Model
    //
    //
    [Serializable]
    public class TaskGenericType
    {
        /// <summary>
        /// NonSerialized, so Newtonsoft.Json neither reads nor writes it. It has to be filled at
        /// runtime after the task JSON is loaded.
        /// </summary>
        [NonSerialized]
        public string taskTypeSet;
        // Unique Id of the task set.
        public int taskId;
        // Id of the level the task set belongs to.
        public int levelId;
        // if this question should be present on menu category
        /*  0 ->  Always on main menu */
        /*  1 ->  On "Soft Skills" menu */
        /*  2 ->  On "Trends" menu */
        public int categoryId;
        // introduction text to be displayed above the question.
        public string introText;
        // feedback to be displayed after the player answered the question.
        public string feedbackText;
        // time limit allocated to the question in seconds.
        // timer start when the task is completed and type on screen. Set to 0 to disable the time limit.
        public int timeLimit;
    }
    /// <summary>
    /// Holds the player's answer state for one question. Both fields are NonSerialized, so task
    /// JSON never supplies or stores them.
    /// </summary>
    [Serializable]
    public class QuestionGenericType
    {
        [NonSerialized]
        public string playerAnswer;
        [NonSerialized]
        public bool playerAnswerCorrect;
    }
    [Serializable]
    public class TrueFalseSet : TaskGenericType
    {
        public List<TrueFalseQuestion> questions = new List<TrueFalseQuestion>();
    }
    [Serializable]
    public class TrueFalseQuestion : QuestionGenericType
    {
        // text of the question.  To have a line break on your text use the escape \\n sequence (e.g. "Line one\\nLine two").
        public string questionText;
        // Is the statement correct?
        public bool isCorrect;
        // feedback to be displayed after the player answered the question.
        public string feedbackText;
    }
    [Serializable]
    public class MultipleChoiceSet : TaskGenericType
    {
        public List<MultipleChoiceQuestion> questions = new List<MultipleChoiceQuestion>();
    }
    [Serializable]
    public class MultipleChoiceQuestion : QuestionGenericType
    {
        // text of the question.  To have a line break on your text use the escape \\n sequence (e.g. "Line one\\nLine two").
        public string questionText;
        // base name of the image file to be displayed before the answers. Leave blank if there is no image.
        public string questionImage;
        // feedback to be displayed after the player answered the question.
        public string feedbackText;
        // list of possible answers.
        public List<MultipleChoiceAnswer> answers = new List<MultipleChoiceAnswer>();
    }
    [Serializable]
    public class MultipleChoiceAnswer
    {
        // answer option presented to the player on a button.
        public string answerText;
        // Is this answer the correct one?
        public bool isCorrect;
    }
    [Serializable]
    public class DecisionTreeSet : TaskGenericType
    {
        public List<DecisionTreeQuestion> questions = new List<DecisionTreeQuestion>();
    }
    /// <summary>
    /// Does not derive from QuestionGenericType, so nodes carry no player answer state. Feedback
    /// and score live on each DecisionTreeAnswer instead.
    /// </summary>
    [Serializable]
    public class DecisionTreeQuestion
    {
        // Unique Id of the node in the decision tree.
        public int questionId;
        // text of the question.  To have a line break on your text use the escape \\n sequence (e.g. "Line one\\nLine two").
        public string questionText;
        // list of possible answers.
        public List<DecisionTreeAnswer> answers = new List<DecisionTreeAnswer>();
    }
    [Serializable]
    public class DecisionTreeAnswer
    {
        // answer option presented to the player on a button.
        public string answerText;
        // the next question the player is directed to depending on the choices he makes. If 0 or the targetQuestionId is not found in the decision tree, the session ends.
        public int targetQuestionId;
        // feedback to be displayed after the player answered the question.
        public string feedbackText;
        // score associated with this answer. Can be negative.
        public int answerScore;
    }
    /// <summary>
    /// Memory and drag tasks share the MatchingItem list; only the task type differs.
    /// </summary>
    [Serializable]
    public class MemorySet : TaskGenericType
    {
        public string questionText; // question or statement text.
        public List<MatchingItem> answers = new List<MatchingItem>();
    }
    /// <summary>
    /// Pairs a side A text with a side B text and/or image. isCorrect and playerAnswer are
    /// runtime-only and never come from JSON.
    /// </summary>
    [Serializable]
    public class MatchingItem
    {
        public string sideAText;
        public string sideBText;
        public string sideBImage;
        public string feedbackText;
        [NonSerialized]
        public bool isCorrect;
        [NonSerialized]
        public string playerAnswer;
    }
    [Serializable]
    public class DragSet : TaskGenericType
    {
        public string questionText; // question or statement text.
        public List<MatchingItem> answers = new List<MatchingItem>();
    }

    //
    //
    /////////////////////////////////////////////////////////////////

    [Serializable]
    public class Results
    {
        [Inject]
        void Construct()
        {
        }
        public CompleteCondition completeCondition;
        public List<int> durations = new List<int>();
        public int coins;
        public int correct;
        public int wrong;

        /// <summary>
        /// Copies every field from another Results. durations goes through ToList, so later changes
        /// to the source list do not reach this one. A null source durations list throws here.
        /// </summary>
        public void SendValues(Results results)
        {
            completeCondition = results.completeCondition;
            coins = results.coins;
            correct = results.correct;
            wrong = results.wrong;
            durations = results.durations.ToList();
        }

        /// <summary>
        /// Returns this same instance, not a copy, so callers that change it change this object.
        /// </summary>
        public Results RetrieveValues()
        {
            return this;
        }
    }


    [Serializable]
    public class UserCustomData
    {
        public int score;
        public int finalScore;
        public string gameStatus;
        public string gameResult;
        public bool showIntro;
        public string mentor;
        /// <summary>
        /// Stays -1 when built with the parameterless constructor or when the JSON omits avatarId.
        /// </summary>
        public int avatarId = -1;

        public UserCustomData() { }

        public UserCustomData(int score, int finalScore, string gameStatus, string gameResult,
            bool showIntro, string mentor, int avatarId)
        {
            this.score = score;
            this.finalScore = finalScore;
            this.gameStatus = gameStatus;
            this.gameResult = gameResult;
            this.showIntro = showIntro;
            this.mentor = mentor;
            this.avatarId = avatarId;
        }
    }

    [Serializable]
    public class RootUserCustomData
    {
        public UserCustomData userCustomData = new UserCustomData();

        public RootUserCustomData() { }
        public RootUserCustomData(UserCustomData userCustomData)
        {
            this.userCustomData = Tools.CloneJson(userCustomData);
        }
    }

    /// <summary>
    /// Holds the current player's data and serves the offline test login and sample JSON described
    /// in Settings.
    /// </summary>
    public class UserDataManager
    {
        [Inject]
        public void Construct(Settings settings, DataManager dataManager)
        {
            this.settings = settings;
            this.dataManager = dataManager;
        }

        [Serializable]
        public class Settings : BaseSettings
        {
            [System.Serializable]
            public class DummyJson
            {
                public string description;
                public string fileName;
            }

            public string dummyJsonRootPath;
            public string dummyUsername;
            public string dummyPassword;
            public TokenInfo dummyToken;
            public ServerResponseError dummyTokenError;
            public List<DummyJson> dummyJsons = new List<DummyJson>();

            /// <summary>
            /// The description must match a dummyJsons entry. Otherwise FirstOrDefault yields null
            /// and reading fileName throws.
            /// </summary>
            public string ReturnDummyJsonpath(string description)
            {
                return dummyJsonRootPath + ReturnDummyjson(description).fileName;
            }

            public DummyJson ReturnDummyjson(string description)
            {
                // With duplicate descriptions only the first entry is ever returned.
                return dummyJsons.FirstOrDefault(json => json.description == description);
            }
        }

        public PlayerData playerData = new PlayerData();

        private Settings settings;
        private DataManager dataManager;

        /// <summary>
        /// Replaces the whole PlayerData, so identification, token and saved data all go back to
        /// their defaults together.
        /// </summary>
        public void ResetData()
        {
            playerData = new PlayerData();
        }
        /// <summary>
        /// Credentials are compared with string.Equals, which is exact and case-sensitive. Success
        /// returns the serialized dummyToken; anything else returns ProtocolError with
        /// dummyTokenError. The caller handles both through the same WebCallResult callback.
        /// </summary>
        public void GetDummyAccessToken(Identification identification, IReturnCommunication returnCommObj)
        {
            bool isSucceeded = settings.dummyUsername.Equals(identification.username) && settings.dummyPassword.Equals(identification.password);
            returnCommObj.WebCallResult(
                new WebCallResult(
                    (isSucceeded) ? UnityWebRequest.Result.Success : UnityWebRequest.Result.ProtocolError,
                    (isSucceeded) ? JsonConvert.SerializeObject(settings.dummyToken) : JsonConvert.SerializeObject(settings.dummyTokenError),
                    null));
        }

        public void GetDummyJsonCall(string description, IReturnCommunication returnCommObj)
        {
            // The result is always reported as Success, carrying whatever text the loader returned
            // for the path.
            string dummyJsonResult = Tools.LoadResourceTextAsset(ReturnDummyJsonpath(description), settings.debugOn, false);

            returnCommObj.WebCallResult(
                new WebCallResult(UnityWebRequest.Result.Success,
                    dummyJsonResult, null));
        }

        /// <summary>
        /// Writes the current userCustomData to the "userSaveJson" entry. The path comes from
        /// settings only, without the texts folder prefix that ReturnDummyJsonpath below adds.
        /// </summary>
        public void SaveDummyUserSaveJson()
        {
            Tools.SaveDataModelToJsonFile(
                new RootUserCustomData()
                {
                    userCustomData = playerData.userSavedData.userCustomData
                },
                settings.ReturnDummyJsonpath("userSaveJson"), true, settings.debugOn
                );
        }


        public void SaveProgressDataLocally(RootProgressData rootProgressData)
        {
        }

        /// <summary>
        /// The token is kept only once identification is set; before that it is dropped with no
        /// error.
        /// </summary>
        public void SetAccessToken(string accessToken)
        {
            if (HasPlayerIdentificationData())
            {
                playerData.SetAccessToken(accessToken);
            }
        }
        public void SetUserDetails(UserDetails userDetails)
        {
            // The null-conditional makes this a no-op when playerData is null.
            playerData?.SetUserDetails(userDetails);
        }
        public void SetUserCustomData(UserCustomData userSaveJson)
        {
            playerData?.SetUserCustomData(userSaveJson);
        }

        public string ReturnAccessToken()
        {
            return playerData.accessToken;
        }

        public int ActiveLevel()
        {
            return 1;
        }
        public bool HasPlayerIdentificationData()
        {
            return playerData.identification != null;
        }

        public bool HasUserCustomData()
        {
            return playerData.userSavedData.userCustomData != null;
        }
        /// <summary>
        /// True when exactly one node is not completed or completedPerfect. States are compared as
        /// enum name strings. Example: 5 nodes with 4 completed gives true, and all 5 completed
        /// gives false.
        /// </summary>
        public bool LastLevelForCompletion()
        {
            return playerData.userSavedData.progressData.nodes
                .Where(item => item.nodeState == UnitStatus.completed.ToString() || item.nodeState == UnitStatus.completedPerfect.ToString()).ToList().Count
                == playerData.userSavedData.progressData.nodes.Count - 1;
        }

        /// <summary>
        /// Texts folder path, then dummyJsonRootPath, then the entry's file name.
        /// </summary>
        public string ReturnDummyJsonpath(string description)
        {
            return dataManager.ReturnFolderPath(PathFolderType.texts) + settings.ReturnDummyJsonpath(description);
        }
    }

    [Serializable]
    public class UserSavedData
    {
        public UserCustomData userCustomData = new UserCustomData();
        public ProgressData progressData = new ProgressData();

        public UserSavedData() { }

        public UserSavedData(UserCustomData userCustomData, ProgressData progressData)
        {
            this.userCustomData = Tools.CloneJson(userCustomData);
            this.progressData = Tools.CloneJson(progressData);
        }
    }

    public class WebCallData
    {
        public WebCallData() { }
    }

    [System.Serializable]
    public class TokenInfo
    {
        public string access_token;
    }

    [System.Serializable]
    public class ServerResponseError
    {
        public int status;
        public bool success;
        public string error;
    }
}
