/*
 * Stand-in for Dark Tonic's MasterAudio (DarkTonic.MasterAudio): the game's sound device. There is
 * no audio output here, so PlaySound takes any sound name and plays nothing. The scene's MasterAudio
 * object (a component the host adds, as the scene would hold it) is what SafeInstance returns; the
 * two master volumes are kept as set. Warming up is instant, so IsWarming is always false.
 */
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio : MonoBehaviour
    {
        private static MasterAudio instance;
        private static float masterVolumeLevel = 1f;
        private static float playlistMasterVolume = 1f;

        static MasterAudio()
        {
            FrameLoop.OnReset += () =>
            {
                instance = null;
                masterVolumeLevel = 1f;
                playlistMasterVolume = 1f;
            };
        }

        /// <summary>The scene's MasterAudio, or null when there is none (or it was destroyed).</summary>
        public static MasterAudio SafeInstance
        {
            get { return instance != null ? instance : null; }
        }

        public static bool IsWarming
        {
            get { return false; }
        }

        public static float MasterVolumeLevel
        {
            get { return masterVolumeLevel; }
            set { masterVolumeLevel = value; }
        }

        public static float PlaylistMasterVolume
        {
            get { return playlistMasterVolume; }
            set { playlistMasterVolume = value; }
        }

        /// <summary>Plays the named sound group (after the delay, at the given volume): no output.</summary>
        public static void PlaySound(string sType, float volumePercentage = 1f, float? pitch = null,
                                     float delaySoundTime = 0f, string variationName = null)
        {
        }

        private void Awake()
        {
            instance = this;
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }
    }
}
