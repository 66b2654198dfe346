/*
 * Keeps a single registry of playing effects keyed by particle-system instance ID. PlayFX creates
 * an FXJob and, on success, stores it under the ID the job returns. StopFX, VisibleFX and
 * StopAllFXOnGameObject look jobs up or scan the registry, and Release stops and clears them all.
 * Update removes jobs whose source object is gone or whose particles have died, and, while the
 * manager is disabled, jobs of the scene FX type; it reports each removed ID through onFinished.
 * Enable only flips the flag that PlayFX and Update read.
 */
using UnityEngine;
using System.Collections.Generic;
using Peldevio;

namespace FX
{
    public class FXManager
    {
        // FX magager
        // MonoBehaviour.Update need to call FXManager.Update()  to update FXEnvironmentSensor   
        public const string Path = "FX/";

        private const string LOG_SCOPE = "FXManager";

        public delegate void OnFinished( int ID );
        /// <summary>
        /// Called by Update with the ID of each removed job, and by PlayFX with a random ID when it
        /// refuses or fails. StopFX, StopAllFXOnGameObject and Release don't call it.
        /// </summary>
        public OnFinished onFinished  ;

        protected FXManager()
        {
        }

        private static FXManager m_Instance;

        /// <summary>
        /// Created lazily on the first call; the constructor is protected, so callers share this
        /// one instance.
        /// </summary>
        public static FXManager GetInstance()
        {
            if (m_Instance == null)
            {
                m_Instance = new FXManager();
            }

            return m_Instance;
        }                

        public void Update()
        {
            // Keys are gathered first and removed after the loop because a Dictionary can't be
            // changed while it is being enumerated.
            m_DeleteJobContains.Clear();
            foreach (KeyValuePair<IntKey, FXJob> Kvp in m_JobContains)
            {
                bool IsDelete = false;

                FXJob _Job = Kvp.Value;
                // A destroyed source object compares equal to null in Unity, so effects attached
                // to it are dropped here.
                if (_Job == null || _Job.GetEnvironmentSensor() == null || _Job.GetEnvironmentSensor().SourceGameObject == null)
                {
					PeldevioDebug.Warning(LOG_SCOPE, "_FXJob == null || _FXJob.GetFXEnvironmentSensor() == null || _FXJob.GetFXEnvironmentSensor().goSource == null");

                    IsDelete = true;
                }                
				else if( _Job.IsAlive() == false )
				{
					IsDelete = true;
				}
                else if (m_IsEnable == false)
                {                    
                    if (_Job.GetEnvironmentSensor().FXType == EFXType.EFXT_SCENE_FX)
                    {
                        if (m_ShowLog == true)
                        {
                            PeldevioDebug.Log(LOG_SCOPE, "_Job.GetEnvironmentSensor().FXType == " + _Job.GetEnvironmentSensor().FXType);
                        }

                        if (m_ShowLog == true)
                        {
                            PeldevioDebug.Log(LOG_SCOPE, "_Job.m_IsEnable == " + m_IsEnable);
                        }

                        IsDelete = true;
                    }
                }

                if (IsDelete == true)
                {
                    m_DeleteJobContains.Add(Kvp.Key);

                    _Job.StopJob();
                }
            }

            foreach (IntKey OneKey in m_DeleteJobContains)
            {
                m_JobContains.Remove(OneKey);

                if (onFinished != null)
                {
                    onFinished(OneKey.Key);
                }
            }
            m_DeleteJobContains.Clear();
        }

        public void Release()
        {
            foreach (KeyValuePair<IntKey, FXJob> Kvp in m_JobContains)
            {
                if (Kvp.Value == null)
                {
                    PeldevioDebug.Warning(LOG_SCOPE, "Kvp.Value == null");
                    continue;
                }

                FXJob _Job = Kvp.Value;
                _Job.Release();
            }

            m_JobContains.Clear();
        }

        public bool PlayFX(FXEnvironmentSensor Sensor, string FileName, ref int ID)
        {
            // A refused scene effect still gets an ID and an immediate onFinished call, so a
            // caller waiting for completion is released. That ID is never stored, so StopFX on it
            // only logs a warning.
            if (m_IsEnable == false && Sensor.FXType == EFXType.EFXT_SCENE_FX)
            {
                // Seeded from a new Guid's hash so that calls in quick succession don't get the
                // same seed.
                System.Random _Rand = new System.Random(System.Guid.NewGuid().GetHashCode());
                ID = _Rand.Next();

                if (onFinished != null)
                {
                    onFinished(ID);
                }
                return false;
            }

            FXJob _FXJob = new FXJob();
            // PlayJob fills ID with the particle system's instance ID on success and with 0 on
            // failure; on failure it is replaced here by a random one.
            if (_FXJob.PlayJob(Sensor, FileName, ref ID)==false)
            {
                System.Random _Rand = new System.Random(System.Guid.NewGuid().GetHashCode());
                ID = _Rand.Next();

                if (onFinished != null)
                {
                    onFinished(ID);
                }

                PeldevioDebug.Warning(LOG_SCOPE, "_FXJob == null");
                return false;
            }

            IntKey cKey = new IntKey(ID);

            // Dictionary.Add throws if the comparer finds an equal key already stored.
            m_JobContains.Add(cKey, _FXJob);
            return true;
        }

        /// <summary>
        /// Convenience overload for callers that don't need the ID.
        /// </summary>
        public bool PlayFX(FXEnvironmentSensor Sensor, string FXName )
        {           
            int ID = 0;
            return PlayFX(Sensor, FXName, ref ID);
        }

        public void StopFX(int ID)
        {
            
            FXJob Job;
            IntKey cKey = new IntKey(ID);
            if (m_JobContains.TryGetValue(cKey, out Job) == false)
            {
                PeldevioDebug.Warning(LOG_SCOPE, "nID is not  exist");
                return;
            }

            if (Job == null)
            {
                PeldevioDebug.Warning(LOG_SCOPE, "_FXJob == null");
                return;
            }

            Job.StopJob();

            m_JobContains.Remove(cKey);
        }

        /// <summary>
        /// Matches each job's source object by reference and stops every match. A local key list is
        /// used for the same enumeration reason as in Update.
        /// </summary>
        public void StopAllFXOnGameObject(GameObject Source)
        {
            List<IntKey> _DeleteJobContains = new List<IntKey>();
            foreach (KeyValuePair<IntKey, FXJob> Kvp in m_JobContains)
            {
                FXJob _Job = Kvp.Value;
                if (_Job == null)
                {
                    PeldevioDebug.Warning(LOG_SCOPE, "Kvp.Value == null");
                    continue;
                }

                if (_Job.GetEnvironmentSensor() != null && _Job.GetEnvironmentSensor().SourceGameObject == Source)
                {
                    _DeleteJobContains.Add(Kvp.Key);

                    _Job.StopJob();
                }
            }

            foreach (IntKey OneKey in _DeleteJobContains)
            {
                m_JobContains.Remove(OneKey);                
            }

            _DeleteJobContains.Clear();
        }

        public bool VisibleFX(int ID , bool IsVisibleFX)
        {
            FXJob Job;
            IntKey cKey = new IntKey(ID);
            if (m_JobContains.TryGetValue(cKey, out Job) == false)
            {
                PeldevioDebug.Warning(LOG_SCOPE, "nID is not  exist");
                return false;
            }

            if (Job == null)
            {
                PeldevioDebug.Warning(LOG_SCOPE, "_FXJob == null");
                return false;
            }

            // Returns false when the job holds no particle system.
            bool _Result = Job.VisibleFXJob(IsVisibleFX);		

            return _Result;
        }
    
        
        public int FXJobContainsSize()
        {
            return m_JobContains.Count;
        }

        public void Enable(bool IsEnable)
        {                
           m_IsEnable = IsEnable;
        }

        /// <summary>
        /// Read by PlayFX and Update; true until Enable(false) is called.
        /// </summary>
        private bool m_IsEnable = true;

        private Dictionary<IntKey, FXJob> m_JobContains = new Dictionary<IntKey, FXJob>(new IntKeyComparer());
        private List<IntKey> m_DeleteJobContains = new List<IntKey>();        

        private bool m_ShowLog = false;
    }

}
