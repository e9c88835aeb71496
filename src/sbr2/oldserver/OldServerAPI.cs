/*
 * A Unity component that wraps an OldServer for pings, support requests and newsletter sign-ups.
 * The OldServer is built on the first read of the OldServer property and reused after that. Each
 * public call passes this component and a lambda to the matching OldServer method. The lambda
 * routes the OldRequest and OldResponse to a handler that counts a call as successful only when
 * both report success. That handler then calls the caller's onComplete with the success flag, the
 * typed data or the error text.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using SunsetBiker.Server;
using SunsetBiker;

namespace zenvelin.sbr2.oldserver
{
    public class OldServerAPI : MonoBehaviour
    {
        protected OldServer oldServer;

        /// <summary>
        /// Built on the first read and cached; calling SetupServer directly returns a separate
        /// object that is never stored in the field.
        /// </summary>
        public OldServer OldServer
        {
            get
            {
                if (oldServer == null)
                {
                    oldServer = SetupServer();
                }
                return oldServer;
            }
        }

        /// <summary>
        /// A shortcut to get the instance from anywhere via "OldServerAPI.GetInstance()".
        /// </summary>
        /// <returns></returns>
        public static OldServerAPI GetInstance()
        {
            // Nothing is cached here, so every call searches again for an object tagged server.
            return Utils.FindObjectWithTag<OldServerAPI>("server");
        }

        public OldServer SetupServer()
        {
            var server = new OldServer();

            server.ApiKey = "YOUR_API_KEY";
            server.Url = "https://server.example/api/";

            return server;
        }

        public void Ping()
        {
            // The handler only logs the outcome; nothing is returned or stored.
            OldServer.Ping(this, (req, res) => onServerPingResponse(req, res));
        }

        protected void onServerPingResponse(OldRequest request, OldResponse response)
        {
            if (request.isSuccess() && response.isSuccess())
            {
                Debug.Log("onServerPingResponse success");
            }
            else
            {
                Debug.Log("onServerPingResponse ERROR " + response.Error);
            }
        }

        /// <summary>
        /// onComplete(wasSuccessful, data, error)
        /// </summary>
        /// <param name="email"></param>
        /// <param name="text"></param>
        /// <param name="onComplete"></param>
        public void SendSupportRequest(string email, string text, Action<bool, OldSupportRequestNewData, string> onComplete)
        {
            var appInfoJson = "{}";
            var deviceName = SystemInfo.deviceModel;
            // The JSON {} is encoded as UTF-8 bytes and then as Base64, so the server receives
            // e30=.
            var appInfoEncoded = Convert.ToBase64String(Encoding.UTF8.GetBytes(appInfoJson));
            var appVersion = "0.1";
            var deviceOperatingSystem = SystemInfo.operatingSystem;

            OldServer.SupportRequestNew(this, email, text, deviceName, appInfoEncoded, appVersion, deviceOperatingSystem, onServerResponse: (req, res) => {
                onSendSupportRequestReponse(req, res, onComplete);
            });
        }

        /// <summary>
        /// onComplete is called without a null check, so callers must pass one; because Data is
        /// cast with as, it becomes null when it is another type.
        /// </summary>
        public void onSendSupportRequestReponse(OldRequest request, OldResponse response, Action<bool, OldSupportRequestNewData, string> onComplete)
        {
            if (request.isSuccess() && response.isSuccess())
            {
                var data = response.Data as OldSupportRequestNewData;
                onComplete(true, data, null);
            }
            else
            {
                onComplete(false, null, response.Error);
            }
        }

        public void NewsletterNew(string email, string source, Action<bool, OldNewsletterNewData, string> onComplete)
        {
            OldServer.NewsletterNew(this, email, source, onServerResponse: (req, res) => {
                onNewletterNewRequestReponse(req, res, onComplete);
            });
        }

        public void onNewletterNewRequestReponse(OldRequest request, OldResponse response, Action<bool, OldNewsletterNewData, string> onComplete)
        {
            if (request.isSuccess() && response.isSuccess())
            {
                var data = response.Data as OldNewsletterNewData;
                onComplete(true, data, null);
            }
            else
            {
                onComplete(false, null, response.Error);
            }
        }
    }
}
