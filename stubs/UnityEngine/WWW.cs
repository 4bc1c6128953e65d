// Stand-in for the Unity engine: WWW, a download on a background thread.
using System;
using System.Net;
using System.Threading;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        private volatile bool m_IsDone;
        private byte[] m_Bytes;
        private string m_Error;

        /// <summary>Starts downloading the url (http://, file:// ...) at once.</summary>
        public WWW(string url)
        {
            Thread thread = new Thread(() => Download(url));
            thread.IsBackground = true;
            thread.Start();
        }

        private void Download(string url)
        {
            try
            {
                using (WebClient client = new WebClient())
                    m_Bytes = client.DownloadData(url);
            }
            catch (Exception e)
            {
                m_Error = e.Message;
            }
            m_IsDone = true;
        }

        public bool isDone { get { return m_IsDone; } }

        /// <summary>The downloaded bytes; empty while downloading or after an error.</summary>
        public byte[] bytes { get { return m_IsDone && m_Bytes != null ? m_Bytes : new byte[0]; } }

        /// <summary>null unless the download failed.</summary>
        public string error { get { return m_IsDone ? m_Error : null; } }

        public void Dispose() { }
    }
}
