/*
 * Plays the sound of every spawned effect that carries a SoundEffectComponent while holding back
 * repeats of one clip within a frame. The first spawn of a clip plays at once and its hash is
 * recorded; later spawns of that clip before the next update are queued. Each update clears the
 * record and plays up to five queued clips, newest first, leaving the rest for later updates.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZenroTia
{
    public class SoundEffectSystem : ASystem, IUpdateSystem
    {
        private const float soundVolume = 0.3f;
        private const int maxInQueuePlay = 5;

        /// <summary>
        /// True from the first play until the queue is empty; while false, OnUpdate does nothing.
        /// </summary>
        private bool isPlayingSound;
        //clips duplicate check
        List<int> currentPlayingSoundID = new List<int>();
        List<AudioClip> audioClipsQueue = new List<AudioClip>();


        public SoundEffectSystem()
        {
        }

        public void Init()
        {
            Model.instance.gameEvent.onSpawnEffect.AddListener(OnSpawnedEffect);
        }

        public void OnSpawnedEffect(GameObject gameObject)
        {
            SoundEffectComponent soundEffectComponent = gameObject.GetComponent<SoundEffectComponent>();
            if (soundEffectComponent != null)
            {
                // Clips are recognised by their hash code, so the duplicate check is per clip
                // object.
                int clipHashCode = soundEffectComponent.audioClip.GetHashCode();
                if (currentPlayingSoundID.Contains(clipHashCode))
                {
                    audioClipsQueue.Add(soundEffectComponent.audioClip);
                    return;
                }

                Model.instance.soundEffect.PlayOneShot(soundEffectComponent.audioClip);
                currentPlayingSoundID.Add(clipHashCode);
                isPlayingSound = true;
            }
        }

        public void OnUpdate(float deltaTime)
        {
            if (isPlayingSound)
            {
                currentPlayingSoundID.Clear();
                int queueLength = audioClipsQueue.Count;
                // j walks from the end so RemoveAt never shifts unread entries. For example, with
                // 7 queued clips, indices 6 down to 2 play and 2 clips wait for the next update.
                for (int i = 0, j = queueLength - 1; i < maxInQueuePlay && j >= 0; i++, j--)
                {
                    Model.instance.soundEffect.PlayOneShot(audioClipsQueue[j]);
                    audioClipsQueue.RemoveAt(j);
                }

                //if can't play the sounds that are in queueue. wait another stage. (play the sound that will be spawn in the next frame -> not in queue)
                if (audioClipsQueue.Count == 0)
                {
                    isPlayingSound = false;
                }

            }

        }

    }
}
