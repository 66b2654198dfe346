/*
 * Plays and owns one particle effect instance. PlayJob can start audio through AudioManager,
 * clones the effect from the sensor's FxPrefab or from BaseDataManager by file name, parents it
 * under the sensor's source object, and applies the sensor's offset, rotation and scale. The
 * particle system's instance ID becomes the effect's ID, which FXManager uses as its key. StopJob
 * stops the audio and destroys the clone, while VisibleFXJob and IsAlive act on the held particle
 * system. PlayJob refuses while a root object is held, so a job plays one clone at a time.
 */
using UnityEngine;
using Peldevio;


namespace FX
{
    public class FXJob
    {
        private const string LOG_SCOPE = "FXJob";

        private FXEnvironmentSensor m_FXEnvironmentSensor = null;
        private ParticleSystem m_FXParticleSystemComponent= null;
        private GameObject m_RootGameObject = null;
        
        /// <summary>
        /// Audio handle filled by AudioManager.PlayAudio and passed back to StopAudio.
        /// </summary>
        private int m_AudioID = 0;

        public FXJob()
        {
        }

        public void Release()
        {
            StopJob();
        }

        public void StopJob()
        {
            // With no particle system held there is nothing to destroy, so only the sensor
            // reference is dropped; a null sensor also makes FXManager.Update treat the job as
            // finished.
            if( m_FXParticleSystemComponent == null )
            {
                PeldevioDebug.Warning( LOG_SCOPE , "m_FXParticleSystemComponent == null" );
                m_FXEnvironmentSensor = null;
                return;
            }
            
            // Audio is stopped only when the sensor named a clip.
            if ( m_FXEnvironmentSensor.AudioName.Equals(string.Empty)==false )
            {
                Audio.AudioManager.GetInstance().StopAudio(m_AudioID);
            }

            Object.Destroy( m_FXParticleSystemComponent );
            m_FXParticleSystemComponent = null;
            Object.Destroy( m_RootGameObject );
            m_RootGameObject = null;
            m_FXEnvironmentSensor = null;
        }

        public bool PlayJob( FXEnvironmentSensor Sensor , string FileName , ref int ID )
        {
            // Audio is requested first, whether or not the clone below succeeds.
            if( Sensor.AudioName.Equals(string.Empty)==false || Sensor.SoundPrefab != null )
            {
                Debug.Log(Sensor.AudioName);
                Audio.AudioEnvironmentSensor _AudioEnvironmentSensor = new Audio.AudioEnvironmentSensor();
                _AudioEnvironmentSensor.SourceGameObject = Sensor.SourceGameObject;
                _AudioEnvironmentSensor.SoundPrefab = Sensor.SoundPrefab;
                Audio.AudioManager.GetInstance().PlayAudio(_AudioEnvironmentSensor, Sensor.AudioName , ref m_AudioID );
            }        

            // ID stays 0 on every failure path below.
            ID = 0;
            if( Sensor == null || Sensor.SourceGameObject == null || m_RootGameObject != null )
            {
                PeldevioDebug.Warning( LOG_SCOPE , "Sensor == null || Sensor.SourceGameObject == null || RootGameObject != null" );
                return false;
            }

            GameObject _CloneGameObject = null;

            // A sensor prefab takes priority; otherwise the effect is looked up by FileName.
            if( Sensor.FxPrefab == null )
            {
                Object _ResourceGameObject = BaseDataManager.GetInstance().GetFX(FileName);
                if (_ResourceGameObject == null)
                {
                    PeldevioDebug.Warning(LOG_SCOPE, "_ResourceGameObject is not exist:" + FileName);
                    return false;
                }

                _CloneGameObject = Object.Instantiate(_ResourceGameObject) as GameObject;
                if (_CloneGameObject == null)
                {
                    PeldevioDebug.Warning(LOG_SCOPE, "_CloneGameObject == null");
                    return false;
                }					
            }
            else
            {
                _CloneGameObject = Object.Instantiate(Sensor.FxPrefab) as GameObject;			
            }			

			m_RootGameObject = _CloneGameObject;

            ParticleSystem _CloneFXParticleSystem = _CloneGameObject.GetComponent<ParticleSystem>();
            if (_CloneFXParticleSystem == null)
            {
                PeldevioDebug.Warning(LOG_SCOPE, "_CloneFXParticleSystem == null");
                return false;
            }

            // The prefab's local pose is saved because assigning a parent keeps the world pose and
            // rewrites the local values. Restoring it keeps the prefab's authored offset relative
            // to the source.
            Vector3 _OriginalPosition = _CloneFXParticleSystem.transform.localPosition;
            Quaternion _OriginalRotation = _CloneFXParticleSystem.transform.localRotation;
            Vector3 _OriginalScale = _CloneFXParticleSystem.transform.localScale;
			

			if (Sensor.SourceGameObject != null)
			{					
				_CloneFXParticleSystem.transform.parent = Sensor.SourceGameObject.transform;
				_CloneFXParticleSystem.transform.localPosition = _OriginalPosition;
				_CloneFXParticleSystem.transform.localRotation = _OriginalRotation;
                _CloneFXParticleSystem.transform.localScale = _OriginalScale;				
			}
            
            // Sensor offsets add to the prefab pose, and Euler angles sum per axis: a prefab yaw
            // of 90 plus a sensor Rotation.y of 30 gives 120.
            _CloneFXParticleSystem.transform.localPosition = _CloneFXParticleSystem.transform.localPosition + Sensor.Position;
            _CloneFXParticleSystem.transform.localRotation = Quaternion.Euler(new Vector3(_OriginalRotation.eulerAngles.x + Sensor.Rotation.x,
                                                                                          _OriginalRotation.eulerAngles.y + Sensor.Rotation.y,
                                                                                          _OriginalRotation.eulerAngles.z + Sensor.Rotation.z ) );			

            // Skipped for a scale near 1; for example, a local scale of (2,2,2) with Scale 0.5
            // becomes (1,1,1).
            if (!Mathf.Approximately(Sensor.Scale, 1))
            {
                Vector3 _ScaleVector = _CloneFXParticleSystem.transform.localScale;
                _CloneFXParticleSystem.transform.localScale = new Vector3(_ScaleVector.x * Sensor.Scale, _ScaleVector.y * Sensor.Scale, _ScaleVector.z * Sensor.Scale);
            }            
    
            m_FXEnvironmentSensor = Sensor;
            m_FXParticleSystemComponent = _CloneFXParticleSystem;
            // Unity instance IDs differ between live objects, so this ID can key FXManager's
            // table.
            ID = _CloneFXParticleSystem.GetInstanceID();
            
            return true;
        }


        public bool VisibleFXJob(bool IsVisible)
        {
            if (m_FXParticleSystemComponent == null)
            {
                PeldevioDebug.Warning(LOG_SCOPE, "m_FXParticleSystemComponent == null");
                return false;
            }
            
            // Only the renderer on the root object is toggled, so the particles keep simulating
            // while hidden.
            m_FXParticleSystemComponent.renderer.enabled = IsVisible;
            
            return true;
        }



        public bool IsAlive()
        {
            if (m_FXParticleSystemComponent == null)
            {
                PeldevioDebug.Warning(LOG_SCOPE, "m_FXParticleSystemComponent == null");
                // Reports alive when nothing is held, so FXManager.Update doesn't remove the job
                // on this check.
                return true;
            }

            return m_FXParticleSystemComponent.IsAlive();
        }

        public FXEnvironmentSensor GetEnvironmentSensor()
        {
            return m_FXEnvironmentSensor;
        }
    }

}
