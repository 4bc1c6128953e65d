/*
 * Adapts HttpWebRequest so a Unity WWW download does the work. Create builds the object without
 * running any constructor, sets HTTP defaults by hand and starts the WWW for the URI.
 * BeginGetResponse waits for the download, then queues a delegate so the caller's callback runs.
 * EndGetResponse wraps the downloaded bytes in a PortableHttpWebResponse and disposes the WWW, so
 * it comes after BeginGetResponse.
 */
using System;
using System.Net;
using System.Runtime.Serialization;
using UnityEngine;
using System.Threading;

[Serializable]
public class PortableHttpWebRequest : HttpWebRequest
{
    public WWW www;

    protected PortableHttpWebRequest(SerializationInfo info, StreamingContext context) : base(info, context)
    {
        
    }


    public new static WebRequest Create(Uri requestUri)
    {
        // GetUninitializedObject skips every constructor, the base one included, so none of the
        // request's defaults exist until the assignments below set them.
        PortableHttpWebRequest request = FormatterServices.GetUninitializedObject(typeof(PortableHttpWebRequest)) as PortableHttpWebRequest;
        request.AllowAutoRedirect = true;
        request.AllowWriteStreamBuffering = true;
        request.ContentLength = 8192;
        request.Headers = new WebHeaderCollection();
        request.KeepAlive = true;
        request.MaximumAutomaticRedirections = 50;
        request.MediaType = string.Empty;
        request.Method = "GET";
        request.Pipelined = true;
        request.ProtocolVersion = HttpVersion.Version11;
        request.Timeout = 100000;
        request.ReadWriteTimeout = 300000;

        request.www = new WWW(requestUri.OriginalString);
        return request;
    }

    public override void Abort()
    {

    }

    public override IAsyncResult BeginGetResponse(AsyncCallback callback, object state)
    {
        // Blocks the calling thread, spinning on isDone until the download ends.
        while (!www.isDone)
        {
            
        }


        Func<bool> action = () => { return true; };
        // The delegate's asynchronous invocation runs the caller's callback with state;
        // EndGetResponse ignores the returned IAsyncResult.
        return action.BeginInvoke(callback, state);
    }

    public override WebResponse EndGetResponse(IAsyncResult asyncResult)
    {
        PortableHttpWebResponse response = new PortableHttpWebResponse(www.bytes);
        www.Dispose();
        return response;
    }

}
