/*
 * Plays a single sound by cloning a prefab that holds an AudioSource, attaching the clone to the
 * sensor's source object and offsetting it by the sensor's position and rotation. PlayJob creates
 * and starts the clone and hands back the AudioSource instance ID, which the caller uses as the
 * job's key. IsAlive and Mute read or change that AudioSource while it exists. StopJob or Release
 * destroys it and drops the sensor reference. A job holds one clone at a time: PlayJob refuses to
 * run while a root object is still recorded.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;
using Peldevio;

//---------------------------------------------------------------------



namespace Audio
{
    #region [Class] AudioJob
    // class AudioJob
    public class AudioJob
    {
        #region [Constants & Fields] private
        private const string LOG_SCOPE = "AudioJob";

        /// <summary>
        /// Sensor passed to the last PlayJob that got past the clone checks; the manager reads it
        /// each frame to decide whether this job should be removed.
        /// </summary>
        private AudioEnvironmentSensor m_AudioEnvironmentSensor;
        /// <summary>
        /// AudioSource on the clone; stays null until PlayJob succeeds, and several methods take
        /// null to mean the job is not playing.
        /// </summary>
        private AudioSource m_AudioSourceComponent;
        /// <summary>
        /// Clone made by PlayJob; while it is non-null, PlayJob rejects further calls on this job.
        /// </summary>
        private GameObject m_RootGameObject;

        /// <summary>
        /// Hard-coded false here, so the Release log line does not appear unless this value is
        /// changed.
        /// </summary>
        private bool m_ShowLog = false;
        #endregion

        #region [Constructor] public
        public AudioJob()
        {
        }
        #endregion

        #region [Method] public
        /// <summary>
        /// Release only adds optional logging around StopJob.
        /// </summary>
        public void Release()
        {
            if( m_ShowLog )
            {
                PeldevioDebug.Log(LOG_SCOPE, "Release");
            }

            this.StopJob();
        }

        /// <summary>
        /// Stops playback, destroys the AudioSource component and then the clone object, and clears
        /// all three references so the job no longer refers to Unity objects.
        /// </summary>
        public void StopJob()
        {
            // With no AudioSource, only the sensor is cleared; the root object, if any, is left as
            // it is.
            if( m_AudioSourceComponent == null )
            {
                PeldevioDebug.Warning(LOG_SCOPE, "m_AudioSourceComponent == null");
                m_AudioEnvironmentSensor = null;
                return;
            }

            m_AudioSourceComponent.Stop();
            UnityEngine.Object.Destroy(m_AudioSourceComponent);
            m_AudioSourceComponent = null;

            UnityEngine.Object.Destroy(m_RootGameObject);
            m_RootGameObject = null;

            m_AudioEnvironmentSensor = null;
        }

        /// <summary>
        /// Gives the clone's name for log messages, or an empty string once the job is stopped or
        /// was never played.
        /// </summary>
        public string GetName()
        {
            if( m_RootGameObject != null )
                return m_RootGameObject.name;

            return string.Empty;
        }

        /// <summary>
        /// Returns true and sets ID to the AudioSource instance ID on success; on any failure ID
        /// stays 0 and nothing plays.
        /// </summary>
        public bool PlayJob(AudioEnvironmentSensor Sensor, string FileName, out int ID)
        {
            ID = 0;

            // The source object must exist because the clone is parented to it.
            if( null == Sensor || null == Sensor.SourceGameObject || null != m_RootGameObject )
            {
                PeldevioDebug.Warning(LOG_SCOPE, "Sensor == null || Sensor.SourceGameObject == null || RootGameObject != null");
                return false;
            }

            GameObject _CloneGameObject = null;

            // 根据是否已经加载了声音预制体来创建Unity对象
            if( null == Sensor.SoundPrefab )
            {
                // With no preloaded prefab, the sound is looked up by file name through the data
                // manager; a missing entry fails the call.
                UnityEngine.Object _ResourceGameObject = BaseDataManager.GetInstance().GetSound(FileName);
                if( _ResourceGameObject == null )
                {
                    PeldevioDebug.Warning(LOG_SCOPE, "_ResourceGameObject is not exist:" + FileName);
                    return false;
                }
                
                // The 'as' cast gives null when the asset is not a GameObject, and the null check
                // below catches that case.
                _CloneGameObject = UnityEngine.Object.Instantiate(_ResourceGameObject) as GameObject;
            }
            else
            {
                _CloneGameObject = UnityEngine.Object.Instantiate(Sensor.SoundPrefab) as GameObject;
            }

            if( _CloneGameObject == null )
            {
                PeldevioDebug.Warning(LOG_SCOPE, "_CloneGameObject == null");
                return false;
            }

            // Recorded before the AudioSource check, so a clone without an AudioSource still
            // counts as the job's root object.
            m_RootGameObject = _CloneGameObject;


            AudioSource _CloneAudioSource = _CloneGameObject.GetComponent<AudioSource>();
            if( _CloneAudioSource == null )
            {
                PeldevioDebug.Warning(LOG_SCOPE, "_CloneAudioSource == null");
                return false;
            }

            // 设置声音播放组件的位置和角度
            Vector3 _OriginalPostion = _CloneAudioSource.transform.localPosition;
            // Local transform values are saved before reparenting because setting the parent makes
            // Unity change them to keep the world pose.
            Quaternion _OriginalRotation = _CloneAudioSource.transform.localRotation;
            Vector3 _OriginalScale = _CloneAudioSource.transform.localScale;
            
            // Reapplying the saved values keeps the prefab's own offsets relative to the source
            // object rather than relative to the world.
            if( Sensor.SourceGameObject != null )
            {
                _CloneAudioSource.transform.parent = Sensor.SourceGameObject.transform;
                _CloneAudioSource.transform.localPosition = _OriginalPostion;
                _CloneAudioSource.transform.localRotation = _OriginalRotation;
                _CloneAudioSource.transform.localScale = _OriginalScale;
            }

            // Sensor.Position is added to the prefab's local offset; for example, prefab (0,1,0)
            // with sensor (2,0,0) gives (2,1,0) under the source.
            _CloneAudioSource.transform.localPosition += Sensor.Position;
            // Rotation is combined per Euler axis; for example, a prefab at y=90 with a sensor at
            // y=30 ends at y=120.
            _CloneAudioSource.transform.localRotation = Quaternion.Euler(new Vector3(
                _OriginalRotation.eulerAngles.x + Sensor.Rotation.x,
                _OriginalRotation.eulerAngles.y + Sensor.Rotation.y,
                _OriginalRotation.eulerAngles.z + Sensor.Rotation.z));

            m_AudioEnvironmentSensor = Sensor;

            m_AudioSourceComponent = _CloneAudioSource;
            // The instance ID is unique among live Unity objects, which is why the manager can use
            // it as a dictionary key.
            ID = _CloneAudioSource.GetInstanceID();
            _CloneAudioSource.Play();
            
            return true;
        }

        /// <summary>
        /// Returns false when nothing is playing, so the caller can tell a stopped job from a muted
        /// one.
        /// </summary>
        public bool Mute(bool IsMute)
        {
            if( m_AudioSourceComponent == null )
            {
                PeldevioDebug.Warning(LOG_SCOPE, "m_AudioSourceComponent == null");
                return false;
            }

            m_AudioSourceComponent.mute = IsMute;
            return true;
        }

        /// <summary>
        /// Asked once per frame by the manager; false means a non-looping clip has finished.
        /// </summary>
        public bool IsAlive()
        {
            // A job without an AudioSource reports itself as alive, so this check never removes
            // it.
            if( m_AudioSourceComponent == null )
            {
                PeldevioDebug.Warning(LOG_SCOPE, "m_AudioSourceComponent == null");
                return true;
            }

            // Looping sources count as alive even when paused or stopped, so they stay until
            // stopped directly or their sensor's source is lost.
            if( m_AudioSourceComponent.loop )
                return true;

            return m_AudioSourceComponent.isPlaying;
        }

        public AudioEnvironmentSensor GetEnvironmentSensor()
        {
            return m_AudioEnvironmentSensor;
        }
        #endregion
    }   // end of class AudioJob
    #endregion
}
