/*
 * Routes server communication: Zenject injects a Settings block, and Construct builds a
 * CallManager bound to that block's WebCalls and selected server set. PingCall, PostCall and
 * GetCall forward to that CallManager, which returns results through the given
 * IReturnCommunication.
 */
using Zenject;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Template.Helpers
{
    public class CommManager
    {
        public CallManager callManager;

        [Serializable]
        public class Settings
        {
            public bool debugOn; //loading, general info and start up info prompts
            public bool offlineMode;
            public bool localSaveData;

            public bool allowCarrierDataNetwork;

            /// <summary>
            /// Matched against ServerSet.description; with no match, ReturnSelectedServerSet
            /// returns null.
            /// </summary>
            public string selectedServerSet;
            public List<ServerSet> serverSets = new List<ServerSet>();

            public WebCalls webCalls;

            public ServerSet ReturnSelectedServerSet()
            {
                return serverSets.FirstOrDefault(item => item.description == selectedServerSet);
            }
        }

        public Settings settings;

        [Inject]
        public void Construct(Settings settings)
        {
            this.settings = settings;

            callManager = new CallManager();

            // The server set selected at construction is the one WebCalls is initialized with.
            callManager.Init(settings.webCalls, settings.ReturnSelectedServerSet());
        }

        public void PingCall(IReturnCommunication returnCommObj)
        {
            // The server set is looked up again on each ping, so the ping target follows the
            // current selectedServerSet.
            callManager.PingAttempt(returnCommObj, settings.ReturnSelectedServerSet(), settings.allowCarrierDataNetwork);
        }

        public void PostCall<T>(string apiCallDescription, T sendData, IReturnCommunication returnCommObj, string accessToken = null)
        {
            callManager.PostGenericJsonAttempt<T>(sendData, apiCallDescription, returnCommObj, accessToken);
        }

        public void GetCall(string apiCallDescription, IReturnCommunication returnCommObj, string accessToken = null)
        {
            callManager.GetGenericJsonAttempt(apiCallDescription, returnCommObj, accessToken);
        }
    }

    [Serializable]
    public class ServerSet
    {
        public string description;
        public string baseUrl;
        public string ip;
        public bool checkSafeVersion;
        public bool pingBeforeCalls;
        /// <summary>
        /// In seconds, compared with the elapsed Time.time in CallManager's ping loop.
        /// </summary>
        public float maxPingDelay;
        public int tenantdId;
        public int callAttempts;
    }
}
