// Stand-in for Unity's web requests: a real download of http, https and file URLs, and MP3
// decoding through NLayer.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using NLayer;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient client = new HttpClient();
        private readonly string url;
        internal byte[] data;

        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError
        }

        public Result result { get; private set; }
        public string error { get; private set; }

        internal UnityWebRequest(string url) { this.url = url; }

        public UnityWebRequestAsyncOperation SendWebRequest() => new UnityWebRequestAsyncOperation { task = Fetch() };

        private async Task Fetch()
        {
            try
            {
                Uri uri = new Uri(url);
                if (uri.IsFile)
                {
                    data = File.ReadAllBytes(uri.LocalPath);
                }
                else
                {
                    using (HttpResponseMessage response = await client.GetAsync(uri))
                    {
                        if (!response.IsSuccessStatusCode)
                        {
                            error = $"HTTP/1.1 {(int)response.StatusCode} {response.ReasonPhrase}";
                            result = Result.ProtocolError;
                            return;
                        }
                        data = await response.Content.ReadAsByteArrayAsync();
                    }
                }
                result = Result.Success;
            }
            catch (Exception e)
            {
                error = e.Message;
                result = Result.ConnectionError;
            }
        }

        /// <summary>
        /// Dispose does nothing in this stub, whereas Unity's releases the request's native
        /// resources.
        /// </summary>
        public void Dispose() { }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public static class UnityWebRequestMultimedia
    {
        /// <summary>
        /// The audio type is ignored here, and GetContent always decodes the data as MP3, while
        /// Unity picks the decoder from this type.
        /// </summary>
        public static UnityWebRequest GetAudioClip(string url, AudioType audioType) => new UnityWebRequest(url);
    }

    public static class DownloadHandlerAudioClip
    {
        public static AudioClip GetContent(UnityWebRequest www)
        {
            using (MpegFile mpeg = new MpegFile(new MemoryStream(www.data)))
            {
                float[] buffer = new float[4096];
                long samples = 0;
                int read;
                while ((read = mpeg.ReadSamples(buffer, 0, buffer.Length)) > 0)
                {
                    samples += read;
                }
                // The clip carries only its length and no sample data, unlike Unity's.
                return new AudioClip { length = (float)samples / mpeg.Channels / mpeg.SampleRate };
            }
        }
    }
}
