using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace zenvelin.sbr2.server
{
    /// <summary>
    /// The server's answer: an Error code and ErrorMessage when it refused, else its data.
    /// </summary>
    [Serializable]
    public class Response
    {
        public string Error;
        public string ErrorMessage;

        /// <summary>
        /// Reads the reply; false when there was no readable answer.
        /// </summary>
        public virtual bool handleResponse(UnityWebRequest www, Dictionary<string, string> parameters)
        {
            if (www.result != UnityWebRequest.Result.Success || string.IsNullOrEmpty(www.downloadHandler.text))
            {
                Error = "requestFailed";
                ErrorMessage = www.error;
                return false;
            }

            JsonUtility.FromJsonOverwrite(www.downloadHandler.text, this);
            return true;
        }

        public bool IsSuccess()
        {
            return string.IsNullOrEmpty(Error);
        }

        public virtual object GetData()
        {
            return null;
        }
    }

    [Serializable]
    public class Response<T> : Response where T : class
    {
        public T data;

        public override object GetData()
        {
            return data;
        }
    }
}
