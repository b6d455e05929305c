/*
 * Runs network pings and JSON GET/POST requests as coroutines wrapped in UniRx observables, and
 * reports each outcome to an IReturnCommunication object. Init gives the WebCalls configuration
 * its server set. The Attempt methods look up an ApiCall by description and start a coroutine that
 * sends the request with UnityWebRequest or pings with Ping. When the coroutine ends, it stores a
 * WebCallResult or PingResult through a property whose setter forwards the value to
 * currentReturnCommObj, which the coroutine sets just before that step. Failures reach both the
 * callback and the observer, as an error.
 */
using System;
using System.Collections;
using System.Text;
using Newtonsoft.Json;
using UniRx;
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
using Zenject;

namespace Template.Helpers
{
    /// <summary>
    /// Plain class rather than a component; its coroutines run through UniRx's
    /// Observable.FromCoroutine, so no MonoBehaviour has to host them.
    /// </summary>
    public class CallManager
    {
        public WebCalls webCalls;

        //ping actioncallback info
        PingResult _pingResult;

        /// <summary>
        /// Setting this property is how a ping result reaches the caller: the setter forwards it to
        /// currentReturnCommObj, which must already be set or only a warning is logged.
        /// </summary>
        public PingResult PingResult
        {
            get
            {
                return _pingResult;
            }
            set
            {
                _pingResult = value;
                if (currentReturnCommObj != null)
                {
                    currentReturnCommObj.PingResult(_pingResult);
                }
                else
                {
                    Debug.LogWarning("Missing currentReturnCommObj");
                }
            }
        }

        /// <summary>
        /// Set to SavePingResult on every PingAttempt and handed to PingCall as its result action.
        /// </summary>
        public Action<PingResult> actionPingResult;

        void SavePingResult(PingResult pingResult)
        {
            PingResult = pingResult;
        }

        //weCall actioncallback info
        WebCallResult _webCallResult;
        /// <summary>
        /// Same forwarding for web call results, reached from GetCallResult and PostCallResult
        /// through actionWebCallResult.
        /// </summary>
        public WebCallResult WebCallResult
        {
            get
            {
                return _webCallResult;
            }
            set
            {
                _webCallResult = value;
                if (currentReturnCommObj != null)
                {
                    currentReturnCommObj.WebCallResult(_webCallResult);
                }
                else
                {
                    Debug.LogWarning("Missing currentReturnCommObj");
                }
            }
        }
        public Action<WebCallResult> actionWebCallResult;

        /// <summary>
        /// Subscription of the latest attempt; each new attempt overwrites it.
        /// </summary>
        IDisposable dataStream;
        /// <summary>
        /// Recipient of the next result; the coroutines set it right before invoking the result
        /// action, and the web calls clear it afterwards, so each result goes to the object that
        /// started that call even if other calls ran in between.
        /// </summary>
        IReturnCommunication currentReturnCommObj;

        void SaveWebCallResult(WebCallResult webCallResult)
        {
            WebCallResult = webCallResult;
        }

        /// <summary>
        /// Must run before any attempt, because the attempts use webCalls for lookups and debug
        /// flags.
        /// </summary>
        public void Init(WebCalls webCalls, ServerSet currentServerSet)
        {
            this.webCalls = webCalls;

            webCalls.Init(currentServerSet);
            if (dataStream != null)
            {
                dataStream = null;
            }
        }
        
        /// <summary>
        /// Starts a ping coroutine, passing the current PingResult value in as the data model.
        /// </summary>
        public void PingAttempt(IReturnCommunication returnCommObj, ServerSet serverSet, bool allowCarrierDataNetwork)
        {
            actionPingResult = SavePingResult;
            dataStream = Observable
                 .FromCoroutine<PingResult>((observer) => PingCall(PingResult, actionPingResult, serverSet, observer, returnCommObj, allowCarrierDataNetwork, webCalls.debugOn))
                 .Subscribe();
        }

        public void GetGenericJsonAttempt(string apiCallDescription, IReturnCommunication returnCommObj, string accessToken = null)
        {
            // An unknown description only logs a warning; no request is sent and no callback
            // fires.
            ApiCall apiCall = webCalls.ReturnApiCallByDescription(apiCallDescription);
            if (apiCall == null)
            {
                Debug.LogWarning("ApiCall " + apiCallDescription + " not exist");
                return;
            }
            actionWebCallResult = SaveWebCallResult;
            dataStream = Observable
                 .FromCoroutine<string>((observer) => GetCallResult(apiCall, observer, actionWebCallResult, returnCommObj, accessToken, webCalls.debugOn, webCalls.debugContent))
                 .Subscribe();
        }

        /// <summary>
        /// Posts sendData as JSON; the current WebCallResult is also passed and becomes the body
        /// when sendData is null.
        /// </summary>
        public void PostGenericJsonAttempt<T>(T sendData, string apiCallDescription, IReturnCommunication returnCommObj, string accessToken = null)
        {
            ApiCall apiCall = webCalls.ReturnApiCallByDescription(apiCallDescription);
            if (apiCall == null)
            {
                Debug.LogWarning("ApiCall " + apiCallDescription + " not exist");
                return;
            }
            actionWebCallResult = SaveWebCallResult;
            dataStream = Observable
                 .FromCoroutine<WebCallResult>((observer) => PostCallResult(WebCallResult, sendData, apiCall, observer, actionWebCallResult, returnCommObj, accessToken, webCalls.debugOn, webCalls.debugContent))
                 .Subscribe();
        }

        /// <summary>
        /// Checks reachability, then pings serverSet.ip until it finishes or maxPingDelay seconds
        /// pass, and reports a PingResult through action; elapsed time comes from Time.time, so it
        /// follows the game's time scale.
        /// </summary>
        IEnumerator PingCall<T>(T dataModel, Action<T> action, ServerSet serverSet, IObserver<PingResult> observer, IReturnCommunication returnCommObj, bool allowCarrierDataNetwork, bool debugOn)
        {
            // Local-network connections are always accepted, and mobile data only when
            // allowCarrierDataNetwork is true.
            if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork || (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork && allowCarrierDataNetwork))
            {
                Debug.Log("Network Reachability OK");
                // ping
                float pingStartTime = Time.time;
                float timePassed = 0;
                if (debugOn)
                {
                    Debug.Log("Ping " + serverSet.ip);
                }
                Ping ping = new Ping(serverSet.ip);
                while (!ping.isDone)
                {
                    timePassed = Time.time - pingStartTime;
                    // For example, with maxPingDelay 2, the first frame with more than 2 s elapsed
                    // reports failure with that time and ends the coroutine without OnCompleted.
                    if (timePassed > serverSet.maxPingDelay)
                    {
                        Debug.LogWarning("Ping timeout: " + timePassed.ToString("n3") + " from " + serverSet.baseUrl);
                        PingResult pingResult = new PingResult(false, timePassed);
                        dataModel = (T)Tools.ReturnDataModel(dataModel, pingResult);

                        currentReturnCommObj = returnCommObj;
                        action(dataModel);

                        var exception = new Exception("No Network Reachability");
                        observer.OnError(exception);

                        yield break;
                    }

                    yield return null;
                }
                // Waits one more frame before reporting the result; a ping that got no reply has
                // a negative time.
                yield return null;
                if (debugOn)
                {
                    Debug.Log("Ping duration: " + timePassed.ToString("n3") + " from " + serverSet.baseUrl);
                }

                // Success means a reply arrived; the reported duration is the elapsed frame time,
                // not ping.time.
                PingResult successPingResult = new PingResult(ping.time >= 0, timePassed);
                dataModel = (T)Tools.ReturnDataModel(dataModel, successPingResult);

                currentReturnCommObj = returnCommObj;
                action(dataModel);
            }
            else
            {
                Debug.LogWarning("No Network Reachability");

                // Without reachability, failure is reported with a duration of 0.
                PingResult pingResult = new PingResult(false, 0f);
                dataModel = (T)Tools.ReturnDataModel(dataModel, pingResult);

                currentReturnCommObj = returnCommObj;
                action(dataModel);

                var exception = new Exception("No Network Reachability");
                observer.OnError(exception);
            }
            observer.OnCompleted();
        }
        
        /// <summary>
        /// Sends a GET to the ApiCall's full URL, wraps the result code, response text and error
        /// into a WebCallResult for returnAction, then ends the observer.
        /// </summary>
        IEnumerator GetCallResult<T>(ApiCall apiCall, IObserver<T> observer, Action<WebCallResult> returnAction, IReturnCommunication returnCommObj, string accessToken, bool debugOn = true, bool debugContent = false)
        {
            // The using declaration disposes the request when the coroutine finishes.
            using var uwr = UnityWebRequest.Get(apiCall.ReturnFullUrl());

            // The Bearer header is added only for a non-empty token.
            if(!Tools.IsNullOrEmpty(accessToken)) uwr.SetRequestHeader("Authorization", "Bearer " + accessToken);

            if (debugOn)
            {
                string fullUrlWithParameters ="";
                // Parameters are appended only to the log line; this loop does not add them to the
                // request.
                foreach(Parameter parameter in apiCall.parameters)
                {
                    fullUrlWithParameters += " "+parameter.description+" "+ parameter.value;
                }
                Debug.Log("GET " + uwr.url + fullUrlWithParameters);
            }
            float startTime = Time.time;

            yield return uwr.SendWebRequest();

            float callDuration = Time.time - startTime;
            if (debugOn)
            {
                Debug.Log("Call duration: " + callDuration.ToString("n3"));
            }

            currentReturnCommObj = returnCommObj;
            if (debugOn)
            {
                Debug.Log("Call Result: " + uwr.result.ToString());
            }
            WebCallResult webCallResult = new WebCallResult(uwr.result, uwr.downloadHandler.text, uwr.error);
            // These three result kinds count as failure and end in OnError, and any other result
            // completes the observer; either way, the callback receives the WebCallResult first.
            if (uwr.result == UnityWebRequest.Result.ProtocolError || uwr.result == UnityWebRequest.Result.DataProcessingError || uwr.result == UnityWebRequest.Result.ConnectionError)
            {
                Debug.LogError(uwr.error);
                if (debugContent)
                {
                    Debug.Log("Call response:\n" + uwr.downloadHandler.text);
                }
                var exception = new Exception(uwr.error);
                returnAction(webCallResult);

                currentReturnCommObj = null;
                observer.OnError(exception);
            }
            else
            {
                if (debugContent)
                {
                    Debug.Log("Call response:\n" + uwr.downloadHandler.text);
                }
                returnAction(webCallResult);

                currentReturnCommObj = null;
                observer.OnCompleted();
            }
        }

        // T is type of ReturnedResultPackage,
        // T2 is expected object type sent to ws        
        IEnumerator PostCallResult<T, T2>(T dataResponseModel, T2 dataSendModel, ApiCall apiCall, IObserver<T> observer, Action<WebCallResult> returnAction, IReturnCommunication returnCommObj, string accessToken, bool debugOn = true, bool debugContent = false)
        {
            // Body rules: a string sendData is sent as it is, any other non-null value is
            // serialized with Newtonsoft.Json, and a null sendData serializes dataResponseModel
            // instead, where a null model becomes the text null.
            string jsonBody = "";
            if (dataSendModel != null)
            {
                if (dataSendModel.GetType() == typeof(string))
                {
                    jsonBody = dataSendModel.ToString();
                }
                else
                {
                    jsonBody = JsonConvert.SerializeObject(dataSendModel);
                }
            }
            else
            {
                jsonBody = JsonConvert.SerializeObject(dataResponseModel);
            }
            var data = Encoding.UTF8.GetBytes(jsonBody);

            // UnityWebRequest.Put attaches the raw bytes as the upload body, and switching the
            // method to POST keeps that body.
            using var uwr = UnityWebRequest.Put(apiCall.ReturnFullUrl(), data);
            uwr.method = "POST";

            if (!Tools.IsNullOrEmpty(accessToken)) uwr.SetRequestHeader("Authorization", "Bearer " + accessToken);
            // Content-Type is set only when the body is non-empty.
            if (!Tools.IsNullOrEmpty(jsonBody)) uwr.SetRequestHeader("Content-Type", "application/json");
            if (debugOn)
            {
                string fullUrlWithParameters = "";
                foreach (Parameter parameter in apiCall.parameters)
                {
                    fullUrlWithParameters += " " + parameter.description + " " + parameter.value;
                }
                Debug.Log("POST " + uwr.url + fullUrlWithParameters);
                if (debugContent)
                {
                    Debug.Log(jsonBody);
                }
            }
            float startTime = Time.time;

            yield return uwr.SendWebRequest();

            float callDuration = Time.time - startTime;
            if (debugOn)
            {
                Debug.Log("Call duration: " + callDuration.ToString("n3"));
            }

            currentReturnCommObj = returnCommObj;
            if (debugOn)
            {
                Debug.Log("Call Result: " + uwr.result.ToString());
            }
            WebCallResult webCallResult = new WebCallResult(uwr.result, uwr.downloadHandler.text, uwr.error);
            // Same result handling as in GetCallResult.
            if (uwr.result == UnityWebRequest.Result.ProtocolError || uwr.result == UnityWebRequest.Result.DataProcessingError || uwr.result == UnityWebRequest.Result.ConnectionError)
            {
                Debug.LogError(uwr.error);
                if (debugContent)
                {
                    Debug.Log("Call response:\n" + uwr.downloadHandler.text);
                }
                var exception = new Exception(uwr.error);
                returnAction(webCallResult);

                currentReturnCommObj = null;
                observer.OnError(exception);
            }
            else
            {
                if (debugContent)
                {
                    Debug.Log("Call response:\n" + uwr.downloadHandler.text);
                }
                returnAction(webCallResult);

                currentReturnCommObj = null;
                observer.OnCompleted();
            }
        }

        /// <summary>
        /// Builds a name-to-value map from the call's parameters; Dictionary.Add throws if a
        /// description repeats.
        /// </summary>
        Dictionary<string, string> SetHeaders(ApiCall apiCall)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            foreach(Parameter parameter in apiCall.parameters)
            {
                dictionary.Add(parameter.description, parameter.value);
            }
            return dictionary;
        }
    }

    /// <summary>
    /// Serializable result of one web call: the UnityWebRequest result code, the response text and
    /// the error message.
    /// </summary>
    [Serializable]
    public class WebCallResult
    {
        public UnityWebRequest.Result result;
        public string data;
        public string errorMsg;

        public WebCallResult() { }

        public WebCallResult(UnityWebRequest.Result result, string data, string errorMsg)
        {
            this.result = result;
            this.data = data;
            this.errorMsg = errorMsg;
        }
    }

    /// <summary>
    /// Ping outcome; pingDuration is the game time in seconds from the start of the ping until the
    /// wait ended.
    /// </summary>
    [Serializable]
    public class PingResult
    {
        public bool pingSuccess;
        public float pingDuration;

        public PingResult() { }

        public PingResult( bool pingSuccess, float pingDuration)
        {
            this.pingSuccess = pingSuccess;
            this.pingDuration = pingDuration;
        }
    }
}
