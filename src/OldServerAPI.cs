/*
 * Wraps a lazily built OldServer client in a Unity component and turns its two-argument
 * request/response callbacks into simple result callbacks. Each public call reaches the client
 * through the OldServer property, so the first call creates it and later calls share it. Replies
 * come back through the on…Response handlers. These require both the request and the response to
 * report success before passing typed data on; otherwise they pass the response's error text.
 */
using SunsetBiker.Server;
using System;
using UnityEngine;
using UnityEngine.Networking;

public class OldServerAPI : MonoBehaviour
{
    /// <summary>
    /// Cached client that stays null until the OldServer getter first runs.
    /// </summary>
    protected OldServer oldServer;
    public OldServer OldServer
    {
        get
        {
            // SetupServer always returns a new object, so this branch runs once per component and
            // later reads reuse the same client.
            if (oldServer == null)
            {
                oldServer = SetupServer();
            }

            return oldServer;
        }
    }

    public static OldServerAPI GetInstance()
    {
        // Nothing is cached here, so every call repeats the tag lookup.
        return Utils.FindObjectWithTag<OldServerAPI>("server");
    }

    public OldServer SetupServer()
    {
        return new OldServer
        {
            ApiKey = "YOUR_API_KEY",
            Url = "https://racing-backend.example/api/"
        };
    }

    public void Ping()
    {
        OldServer.Ping(this, onServerPingResponse);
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

    public void SendSupportRequest(string email, string text, Action<bool, OldSupportRequestNewData, string> onComplete)
    {
        var device = SystemInfo.deviceModel;

        // The save game sent is the Base64 of the UTF-8 bytes of "{}", an empty JSON object.
        var base64 = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("{}"));
        var version = "0.1";
        var os = SystemInfo.operatingSystem;

        OldServer.SupportRequestNew(this, email, text, device, base64, version, os,
            (request, response) => {
                onSendSupportRequestReponse(request, response, onComplete);
            }
        );
    }

    public void onSendSupportRequestReponse(OldRequest request, OldResponse response, Action<bool, OldSupportRequestNewData, string> onComplete)
    {
        if (request.isSuccess() && response.isSuccess())
        {
            // The as cast yields null if Data has another type, so onComplete can receive true
            // together with null data.
            OldSupportRequestNewData data = response.Data as OldSupportRequestNewData;
            onComplete.Invoke(true, data, null);
        }
        else
        {
            onComplete.Invoke(false, null, response.Error);
        }
    }

    public void NewsletterNew(string email, string source, Action<bool, OldNewsletterNewData, string> onComplete)
    {
        OldServer.NewsletterNew(this, email, source,
            (request, response) => {
                onNewletterNewRequestReponse(request, response, onComplete);
            }
        );
    }

    public void onNewletterNewRequestReponse(OldRequest request, OldResponse response, Action<bool, OldNewsletterNewData, string> onComplete)
    {
        if (request.isSuccess() && response.isSuccess())
        {
            OldNewsletterNewData data = response.Data as OldNewsletterNewData;
            onComplete.Invoke(true, data, null);
        }
        else
        {
            onComplete.Invoke(false, null, response.Error);
        }
    }
}
