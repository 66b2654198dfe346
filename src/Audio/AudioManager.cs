/*
 * Keeps every playing AudioJob in one lazily created shared instance, keyed by the AudioSource
 * instance ID that the job returns. PlayAudio starts a job and registers it. StopAudio,
 * StopAllAudioOnGameObject and Release stop jobs and remove them. Update must be called each
 * frame: it drops jobs whose sensor or source object is gone or whose clip has ended, stops sounds
 * while sound is disabled, and sets the mute state of scene music from the music flag. The two
 * enable flags are set only through Enable, SoundEnable and MusicEnable.
 */
using System.Collections.Generic;
using UnityEngine;
using Peldevio;

//---------------------------------------------------------------------


namespace Audio
{
    #region [Class] AudioManager
    /// <summary>
    /// class AudioManager
    /// </summary>
    public class AudioManager
    {
        #region [Constants & Fields] public
        /// <summary>
        /// Public constant that nothing in this class reads.
        /// </summary>
        public const string Path = "Sound/";
        #endregion

        #region [Constants & Fields] private
        private const string LOG_SCOPE = "AudioManager";
        /// <summary>
        /// Created on the first GetInstance call; the protected constructor keeps other code from
        /// making separate managers.
        /// </summary>
        private static AudioManager m_Instance = null;
        /// <summary>
        /// When false, new EAT_SOUND plays are refused and Update stops the ones already running.
        /// </summary>
        private bool m_IsSoundEnable = true;
        /// <summary>
        /// When false, scene music keeps playing but is muted by Update; it is unmuted again once
        /// the flag is true.
        /// </summary>
        private bool m_IsMusicEnable = true;

        /// <summary>
        /// Maps AudioSource instance ID to its job, using a custom comparer for IntKey.
        /// </summary>
        private Dictionary<IntKey, AudioJob> m_JobContains = new Dictionary<IntKey, AudioJob>( new IntKeyComparer() );
        /// <summary>
        /// Scratch list shared by Update and StopAllAudioOnGameObject; it is cleared before and
        /// after each use.
        /// </summary>
        private List<IntKey> m_DeleteJobContains = new List<IntKey>();
        #endregion

        #region [Constructor] protected
        protected AudioManager()
        {
        }
        #endregion

        #region [Method] public static
        public static AudioManager GetInstance()
        {
            if( null == m_Instance )
            {
                m_Instance = new AudioManager();
            }

            return m_Instance;
        }
        #endregion

        #region [Method] public
        /// <summary>
        /// Keys to delete are gathered first and removed after the loop, because changing a
        /// Dictionary while enumerating it throws.
        /// </summary>
        public void Update()
        {
            m_DeleteJobContains.Clear();

            foreach( KeyValuePair<IntKey, AudioJob> _Kvp in m_JobContains )
            {
                bool _IsDelete = false;
                AudioJob _Job = _Kvp.Value;

                // A job whose sensor or source object is gone can no longer be positioned, so it
                // is stopped and dropped.
                if( null == _Job ||
                    null == _Job.GetEnvironmentSensor() ||
                    _Job.GetEnvironmentSensor().SourceGameObject == null )
                {
                    if( null == _Job )
                    {
                        PeldevioDebug.Warning(LOG_SCOPE, "_Job == null");
                    }
                    else if( null == _Job.GetEnvironmentSensor() )
                    {
                        PeldevioDebug.Warning(LOG_SCOPE, "_Job.GetEnvironmentSensor() == null, Name" + _Job.GetName());
                    }
                    else if( _Job.GetEnvironmentSensor().SourceGameObject == null )
                    {
                        PeldevioDebug.Warning(LOG_SCOPE, "_Job.GetEnvironmentSensor().SourceGameObject == null, Name" + _Job.GetName());
                    }

                    PeldevioDebug.Warning(LOG_SCOPE, "_Job == null || _Job.GetEnvironmentSensor() == null || _Job.GetEnvironmentSensor().SourceGameObject == null");
                    _IsDelete = true;
                }
                else
                {
                    // A finished non-looping clip is dropped; a looping one stays, see
                    // AudioJob.IsAlive.
                    if( !_Job.IsAlive() )
                        _IsDelete = true;

                    // Sound jobs are stopped while sound is disabled, so turning sound back on
                    // does not resume them.
                    if( _Job.GetEnvironmentSensor().AudioType == EAudioType.EAT_SOUND )
                    {
                        if( !m_IsSoundEnable )
                            _IsDelete = true;
                    }
                    else if( _Job.GetEnvironmentSensor().AudioType == EAudioType.EAT_SCENE_MUSIC )
                    {
                        // Music is muted instead of stopped, so turning music back on lets it
                        // continue from where it is.
                        _Job.Mute(!m_IsMusicEnable);
                    }
                }

                // StopJob is called on a null job only when _Job is null, which the branch above
                // already logged.
                if( _IsDelete )
                {
                    m_DeleteJobContains.Add( _Kvp.Key );
                    _Job.StopJob();
                }
            }

            foreach( IntKey _Kvp in m_DeleteJobContains )
            {
                m_JobContains.Remove( _Kvp );
            }

            m_DeleteJobContains.Clear();
        }

        /// <summary>
        /// Stops every job and empties the table; flags and the singleton stay as they are.
        /// </summary>
        public void Release()
        {
            foreach( KeyValuePair<IntKey, AudioJob> _Kvp in m_JobContains )
            {
                if( null == _Kvp.Value )
                {
                    PeldevioDebug.Warning(LOG_SCOPE, "Kvp.Value == null");
                    continue;
                }

                AudioJob _Job = _Kvp.Value;
                _Job.Release();
            }

            m_JobContains.Clear();
        }

        // 播放声音
        public bool PlayAudio(AudioEnvironmentSensor Sensor, string FileName, ref int ID)
        {
            // Refused before any job is made, so ref ID keeps its previous value in this case.
            if( !m_IsSoundEnable && Sensor.AudioType == EAudioType.EAT_SOUND )
                return false;

            AudioJob _Job = new AudioJob();

            // The out write happens inside PlayJob, so a failure there leaves ID at 0.
            if( !_Job.PlayJob(Sensor, FileName, out ID) )
            {
                PeldevioDebug.Warning(LOG_SCOPE, "_Job == null");
                return false;
            }

            IntKey _Key = new IntKey(ID);
            // Dictionary.Add throws if the same ID is already registered.
            m_JobContains.Add(_Key, _Job);
            return true;
        }

        // 播放声音
        public bool PlayAudio(AudioEnvironmentSensor Sensor, string Name)
        {
            // Overload for callers that don't need the ID.
            int _ID = 0;
            return PlayAudio(Sensor, Name, ref _ID);
        }

        // 停止声音
        public void StopAudio(int ID)
        {
            // An unknown ID returns quietly, so stopping an already removed sound does nothing.
            AudioJob _Job;
            IntKey _Key = new IntKey(ID);
            if( !m_JobContains.TryGetValue(_Key, out _Job) )
            {
                return;
            }

            if( _Job == null )
            {
                PeldevioDebug.Warning(LOG_SCOPE, "_Job == null");
                return;
            }

            _Job.StopJob();
            m_JobContains.Remove(_Key);
        }

        // 停止所有声音（根据Sensor锁定）
        public void StopAllAudioOnGameObject(GameObject Source)
        {
            // Same collect-then-remove pattern as Update; it matches jobs by reference equality
            // with the sensor's source object.
            m_DeleteJobContains.Clear();

            foreach( KeyValuePair<IntKey, AudioJob> _Kvp in m_JobContains )
            {
                AudioJob _Job = _Kvp.Value;
                if( null == _Job )
                {
                    PeldevioDebug.Warning(LOG_SCOPE, "Kvp.Value == null");
                    continue;
                }

                if( _Job.GetEnvironmentSensor() != null &&
                    _Job.GetEnvironmentSensor().SourceGameObject == Source )
                {
                    m_DeleteJobContains.Add(_Kvp.Key);
                    _Job.StopJob();
                }
            }

            foreach( IntKey _Kvp in m_DeleteJobContains )
            {
                m_JobContains.Remove(_Kvp);
            }

            m_DeleteJobContains.Clear();
        }

        /// <summary>
        /// Only EAT_SOUND jobs can be muted one at a time here; scene music mute follows the music
        /// flag in Update.
        /// </summary>
        public bool MuteSound(int ID, bool IsMute)
        {
            AudioJob _Job;
            IntKey _Key = new IntKey(ID);
            if( !m_JobContains.TryGetValue(_Key, out _Job) )
            {
                PeldevioDebug.Warning(LOG_SCOPE, "nID is not exist");
                return false;
            }

            if( _Job.GetEnvironmentSensor().AudioType != EAudioType.EAT_SOUND )
            {
                PeldevioDebug.Warning(LOG_SCOPE, "AudioType != EAudioType.EAT_SOUND");
                return false;
            }

            if( _Job == null )
            {
                PeldevioDebug.Warning(LOG_SCOPE, "_Job == null");
                return false;
            }

            return _Job.Mute(IsMute);
        }

        public int JobContainsSize()
        {
            return m_JobContains.Count;
        }

        /// <summary>
        /// Types other than EAT_SOUND and EAT_SCENE_MUSIC are ignored.
        /// </summary>
        public void Enable(EAudioType AudioType, bool IsEnable)
        {
            if( AudioType == EAudioType.EAT_SOUND )
            {
                SoundEnable(IsEnable);
            }
            else if( AudioType == EAudioType.EAT_SCENE_MUSIC )
            {
                MusicEnable(IsEnable);
            }
        }

        public void SoundEnable(bool IsEnable)
        {
            m_IsSoundEnable = IsEnable;
        }

        public void MusicEnable(bool IsEnable)
        {
            m_IsMusicEnable = IsEnable;
        }
        #endregion
    }   // end of class AudioManager
    #endregion
}
