/*
 * Sends GET and POST requests to one server base URL and runs each as a coroutine. POST bodies are
 * encoded as BSON, and every request asks for a BSON reply and carries the Sec-Token header. The
 * reply is decoded into a Hashtable and passed, with its integer status, to the caller's callback.
 * The typed calls at the end only build a relative path or an anonymous payload, so every reply
 * goes through the same decoding and error handling. On a transport error the callback gets a null
 * table and status -1, and then the internet-error event is raised.
 */
using System;
using UnityEngine;
using System.Collections;

using System.IO;
using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Bson;

using System.Security.Cryptography;

public class CBackendHelper : MonoBehaviour {

    /// <summary>
    /// ht is the decoded reply, or null after a transport error; status is the reply's "status"
    /// field, or -1 after a transport error.
    /// </summary>
    public delegate void OnRequestCompleted(Hashtable ht, int status);

    public string _ServerUrl;
    public bool _LogResponse;
    public bool _LogGet;

    /// <summary>
    /// Sent as the Sec-Token header on every GET and POST, read through GetSecToken.
    /// </summary>
    public string _SecToken = "aaa";

    /// <summary>
    /// Raised only after a failed request, and only after the request's own callback has already
    /// run.
    /// </summary>
    public event Action _OnInternetError; 

    public string GetServerUrl()
    {
        return _ServerUrl;
    }

    public string GetSecToken()
    {
        return _SecToken;
    }

    /// <summary>
    /// url is a path relative to the server URL and may carry a query string; the two are joined
    /// with "/". The request starts at once, but the callback runs on a later frame.
    /// </summary>
    public void Get(string url, OnRequestCompleted onCompleted)
    {
        var headers = new Dictionary<string, string>() 
        { 
            { "Accept",     "application/bson" }, 
            { "Sec-Token",  GetSecToken() }
        };
        if (_LogGet)
        {
            Debug.Log(string.Format("GET /{0}", url));
        }
        var www = new WWW(GetServerUrl() + "/" + url, null, headers);
        StartCoroutine(WaitForRequest(www, onCompleted));
    }

    public void Post(string url, object data, OnRequestCompleted onCompleted)
    {
        // The bytes are read only after the writer block has ended, so the whole serialized
        // document is in the stream by then.
        using (MemoryStream memoryStream = new MemoryStream())
        {
            using (BsonWriter writer = new BsonWriter(memoryStream))
            {
                var serializer = new JsonSerializer();
                serializer.Serialize(writer, data);
            }
            var headers = new Dictionary<string, string>() 
            { 
                { "Accept",             "application/bson" }, 
                { "Post-Data-Storage",  "body" }, 
                { "Content-Type ",      "application/bson" },
                { "Sec-Token",  GetSecToken() }
            };
            byte[] postData = memoryStream.ToArray();
            var www = new WWW(GetServerUrl() + "/" + url, postData, headers);
            StartCoroutine(WaitForRequest(www, onCompleted));
        }
    }

    /// <summary>
    /// Yields until the request finishes and disposes it on exit. A successful body is decoded from
    /// BSON into a Hashtable regardless of its content. A failed request is never decoded.
    /// </summary>
    public IEnumerator WaitForRequest(WWW www, OnRequestCompleted onCompleted)
    {
        using (www)
        {
            yield return www;
            if (www.error == null)
            {
                if (_LogResponse)
                {
                    Debug.Log("WWW Ok!: " + www.text);
                }
                Hashtable dict = null;
                using (MemoryStream stream = new MemoryStream(www.bytes)) 
                {
                    using (var reader = new BsonReader(stream))
                    {
                        var serializer = new JsonSerializer();
                        dict = serializer.Deserialize<Hashtable>(reader);
                    }
                }
                if (_LogResponse)
                {
                    dict.PrintKeysAndValues();
                }

                // GetLong unboxes a long and returns 0 when the key is absent, so a reply with no
                // status field reaches the callback with status 0.
                int status = (int)dict.GetLong("status");
                if (onCompleted != null)
                {
                    onCompleted(dict, status);
                }
            }
            else
            {
                // Error replies skip decoding, so the callback below gets no table and the fixed
                // status -1.
                Debug.LogError(string.Format("WWW Error:\n{0}URL:{1}", www.error, www.url));
                if (onCompleted != null)
                {
                    onCompleted(null, -1);
                }
                Debug.Log("WWW ERROR");
                if(_OnInternetError != null)
                {
                    Debug.Log("WWW ERROR!!!");
                    _OnInternetError();                    
                }                
            }
        }
    }

    /// <summary>
    /// The anonymous object's property names become the BSON keys exactly as written. secHash is
    /// passed through as given.
    /// </summary>
    public void SubmitResult(string uuid, string name, int score, DateTime playTime, string platform, string secHash, OnRequestCompleted onCompleted)
    { 
        var input = new
        { 
            uuid     = uuid,
            name     = name,
            score    = score,
            playTime = playTime,
            platform = platform,
            secHash  = secHash
        };
        Post("submitResult", input, onCompleted);
    }

    public void CurrentResults(string uuid, OnRequestCompleted onCompleted)
    {
        // Each of these helpers only formats a relative path with a query string and hands it to
        // Get.
        Get(string.Format("currentResults?uuid={0}", uuid), onCompleted);
    }

    public void Configuration(string platform, OnRequestCompleted onCompleted)
    {
        Get(string.Format("configuration?platform={0}", platform), onCompleted);
    }

    public void Hof(string uuid, int count, OnRequestCompleted onCompleted)
    {
        // For example, count 10 and uuid "u1" request "hof?count=10&uuid=u1".
        Get(string.Format("hof?count={0}&uuid={1}", count, uuid), onCompleted);
    }
}
