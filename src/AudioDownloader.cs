using UnityEngine;
using Object = UnityEngine.Object;

using System.Collections;

using UnityEngine.Networking;

namespace VoidPaid.Classes
{
    /// <summary>
    /// Each PlayAudioFromUrl call gets a new object at the given position running its own
    /// coroutine, so destroying that object ends both the download and the playback.
    /// </summary>
    public class AudioDownloader : MonoBehaviour
    {
        private AudioSource source = null;
        public static AudioSource src;
        public AudioClip getAudioClip = null;
        public static void PlayAudioFromUrl(string url, Vector3 position,float volume = 1f)
        {
            GameObject audioObj = new GameObject("sfxthingy");
            audioObj.transform.position = position;
            var downloader = audioObj.AddComponent<AudioDownloader>();
            downloader.StartCoroutine(downloader.DownloadAndPlay(url, audioObj, volume));
        }
        /// <summary>
        /// Matches ".mp3" anywhere in the string, including a query string. Anything else maps to
        /// UNKNOWN.
        /// </summary>
        private static AudioType GetAudioType(string file)
        {
            Debug.Log(file);
            if (file.Contains(".mp3"))
            {
                Debug.Log($"File {file} has mp3");
                return AudioType.MPEG;
            }
            else
            {
                Debug.LogWarning($"{file} does not have a detected extension");
                return AudioType.UNKNOWN;
            }
        }
        /// <summary>
        /// Loads the clip into getAudioClip without playing it. The holder object is destroyed
        /// after the clip's length.
        /// </summary>
        private IEnumerator LoadAudioLegacy(string url)
        {
            GameObject audioObj = new GameObject();
            using (var webRequest = UnityWebRequestMultimedia.GetAudioClip(url, AudioType.MPEG))
            {
                yield return webRequest.SendWebRequest();
                if (webRequest.result == UnityWebRequest.Result.ConnectionError || webRequest.result == UnityWebRequest.Result.ProtocolError)
                {
                    Debug.LogError("Error downloading audio: " + webRequest.error);
                    Destroy(audioObj);
                }
                else
                {
                    AudioClip audioClip = DownloadHandlerAudioClip.GetContent(webRequest);
                    AudioSource audioSource = audioObj.AddComponent<AudioSource>();
                    audioSource.volume = 1f;
                    audioSource.clip = audioClip;
                    getAudioClip = audioSource.clip;
                    Destroy(audioObj, audioSource.clip.length);
                }
            }
        }

        private IEnumerator DownloadAndPlay(string url, GameObject audioObj,float volumePlay)
        {
            // The request always decodes as MPEG, whatever the URL.
            using (var webRequest = UnityWebRequestMultimedia.GetAudioClip(url, AudioType.MPEG))
            {
                yield return webRequest.SendWebRequest();
                if (webRequest.result == UnityWebRequest.Result.ConnectionError || webRequest.result == UnityWebRequest.Result.ProtocolError)
                {
                    Debug.LogError("Error downloading audio: " + webRequest.error);
                    Destroy(audioObj);
                }
                else
                {
                    // The source is built once per component and reused. Volume is set again
                    // before each play.
                    if (source == null)
                    {
                        AudioClip audioClip = DownloadHandlerAudioClip.GetContent(webRequest);
                        AudioSource audioSource = audioObj.AddComponent<AudioSource>();
                        // Fully 3D, with no pitch shift from motion.
                        audioSource.spatialBlend = 1;
                        audioSource.dopplerLevel = 0;
                        audioSource.clip = audioClip;
                        source = audioSource;
                    }
                    source.volume = volumePlay;
                    source.Play();
                    // Waits the clip's length, then removes the object along with its source.
                    yield return new WaitForSeconds(source.clip.length);
                    Destroy(audioObj);
                }
            }
        }
    }
}
