/*
 * Plays looping background music and a one-shot introduction clip through two AudioSources added
 * to the singleton's own GameObject.
 */
using UnityEngine;

namespace BlankFramework
{
    /// <summary>
    /// 声音：背景音乐与介绍音频
    /// </summary>
    public class MusicManager : MonoSingleton<MusicManager>
    {
        private AudioSource _backGround;
        private AudioSource _introduce;

        /// <summary>
        /// Awake runs inside AddComponent during MonoSingleton's first access, so both sources
        /// exist before any Play call made through Instance.
        /// </summary>
        void Awake()
        {
            _backGround = gameObject.AddComponent<AudioSource>();
            _backGround.loop = true;
            _introduce = gameObject.AddComponent<AudioSource>();
        }

        public void PlayBackGround(AudioClip clip)
        {
            _backGround.clip = clip;
            _backGround.Play();
        }

        public void StopBackGround()
        {
            _backGround.Stop();
        }

        public void PlayIntroduce()
        {
            // Loads Audios/introduce from Resources on every call and restarts playback from the
            // beginning.
            _introduce.clip = Resources.Load<AudioClip>("Audios/introduce");
            _introduce.Play();
        }

        /// <summary>
        /// 停止介绍与音效
        /// </summary>
        public void StopAllAudioClip()
        {
            // Stops only the introduction source. The background music keeps playing.
            _introduce.Stop();
        }

        public void StopAll()
        {
            StopBackGround();
            StopAllAudioClip();
        }
    }
}
