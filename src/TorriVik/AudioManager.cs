/*
 * Plays sound effects looked up by Audio type from an inspector-filled list, but only while
 * GameController's isSound flag is set.
 */
using PlayFab;
using System.Collections.Generic;
using UnityEngine;

namespace TorriVik
{
    public class AudioManager : SingletonMonoBehaviour<AudioManager>
    {
        [System.Serializable]
        public struct AudioDetails
        {
            public AudioSource audio;
            public Audio audioType;
        }

        /// <summary>
        /// Find returns the first entry whose Audio key matches, so any later duplicate of a key is
        /// ignored.
        /// </summary>
        public List<AudioDetails> audioList = new List<AudioDetails>();
        private void Update()
        {
            
        }

        public void PlayAudio(Audio audioSource, int control = 0)
        {

            if (SingletonMonoBehaviour<JalmeLin.GameController>.Instance.isSound)
            {

                // Mode 0 clones the source's GameObject so plays can overlap; any other value
                // reuses the listed source and skips the call while it is still playing.
                if (control == 0)
                {
                    Instantiate(audioList.Find(x => x.audioType == audioSource).audio.gameObject).SetActive(true);
                }
                else
                {
                    if (!audioList.Find(x => x.audioType == audioSource).audio.isPlaying)
                    {
                        audioList.Find(x => x.audioType == audioSource).audio.Play();
                    }
                }
            }
        }
    }
}
