using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

namespace zenvelin.sbr2.server
{
    /// <summary>
    /// Base of the server requests. A request collects its parameters, is checked by
    /// prepareRequest (which also sets its url), posts them with the api key and the version, and
    /// reads the reply through prepareResponse.
    /// </summary>
    public abstract class Request
    {
        protected string url;
        protected string baseUrl;
        protected string apiKey;
        protected string version;
        protected Dictionary<string, string> parameters = new Dictionary<string, string>();

        public Response Response;
        public RequestState State = RequestState.New;
        public RequestError Error = RequestError.None;

        /// <summary>
        /// Set once the request will change no more, with or without success.
        /// </summary>
        public bool Finished;

        public Request(string baseUrl, string apiKey, string version)
        {
            this.baseUrl = baseUrl;
            this.apiKey = apiKey;
            this.version = version;
        }

        public Request SetParameter(string name, string value)
        {
            parameters[name] = value;
            return this;
        }

        protected abstract bool prepareRequest();

        protected abstract bool prepareResponse(UnityWebRequest www, Dictionary<string, string> parameters);

        protected bool IsParameterEmpty(string name, bool throwException)
        {
            bool empty = !parameters.TryGetValue(name, out var value) || string.IsNullOrEmpty(value);
            if (empty && throwException)
                throw new ArgumentException(GetType().Name + ": the parameter '" + name + "' must not be empty.");
            return empty;
        }

        protected void RemoveParameterIfEmpty(string name)
        {
            if (parameters.TryGetValue(name, out var value) && string.IsNullOrEmpty(value))
                parameters.Remove(name);
        }

        /// <summary>
        /// Checks the parameters; may throw, as prepareRequest says.
        /// </summary>
        public bool Prepare()
        {
            return prepareRequest();
        }

        /// <summary>
        /// Runs as a coroutine: posts to url and hands the request and its response to onResponse
        /// when done.
        /// </summary>
        public IEnumerator Send(int timeoutInSec, OnServerResponse onResponse)
        {
            State = RequestState.Loading;
            var form = new Dictionary<string, string>(parameters);
            form["apiKey"] = apiKey;
            form["version"] = version;

            var www = UnityWebRequest.Post(url, form);
            www.timeout = timeoutInSec;
            yield return www.SendWebRequest();

            if (www.result == UnityWebRequest.Result.ConnectionError)
            {
                Debug.LogWarning(GetType().Name + " failed: " + www.error);
                SetRequestError(RequestError.RequestFailed);
            }
            else
            {
                bool handled = false;
                try
                {
                    handled = prepareResponse(www, parameters);
                }
                catch (Exception e)
                {
                    Debug.LogError(GetType().Name + ": the response could not be read: " + e.Message);
                }

                if (handled)
                    State = RequestState.SuccessHttp;
                else
                    SetRequestError(RequestError.RequestFailed);
            }

            Finished = true;
            if (onResponse != null)
                onResponse(this, Response);
        }

        /// <summary>
        /// True when the server answered and reported no error.
        /// </summary>
        public bool IsSuccess()
        {
            return State == RequestState.SuccessHttp && Response != null && Response.IsSuccess();
        }

        public T GetData<T>() where T : class
        {
            return Response == null ? null : Response.GetData() as T;
        }

        public void SetRequestError(RequestError error)
        {
            Error = error;
            State = RequestState.Error;
            Finished = true;
        }

        public static string Base64Encode(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        public static string Base64Decode(string base64)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
        }
    }
}
