using UnityEngine;

namespace Audio
{
    /// <summary>
    /// Where and how a sound plays: the object it follows, the prefab that carries it, sound or
    /// scene music, and its offset.
    /// </summary>
    public class AudioEnvironmentSensor
    {
        public GameObject SourceGameObject { get; set; }
        public GameObject SoundPrefab { get; set; }

        public EAudioType AudioType = EAudioType.EAT_SOUND;
        public Vector3 Position = Vector3.zero;
        public Vector3 Rotation = Vector3.zero;
    }

    public enum EAudioType
    {
        EAT_SOUND = 0,
        EAT_SCENE_MUSIC = 1,
    }
}
