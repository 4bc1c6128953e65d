using System.IO;
using System.Net;

/// <summary>
/// The response PortableHttpWebRequest gives back: the bytes its download finished with.
/// </summary>
public class PortableHttpWebResponse : WebResponse
{
    private readonly byte[] body;

    public PortableHttpWebResponse(byte[] body)
    {
        this.body = body;
    }

    public override long ContentLength
    {
        get { return body.Length; }
    }

    /// <summary>
    /// A fresh read-only stream over the body on every call.
    /// </summary>
    public override Stream GetResponseStream()
    {
        return new MemoryStream(body, false);
    }
}
