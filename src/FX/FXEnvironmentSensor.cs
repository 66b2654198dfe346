/*
 * Carries one effect request: the object to attach to, optional prefabs or an audio name, and the
 * pose adjustments FXJob applies.
 */
using UnityEngine;

namespace FX
{
    public class FXEnvironmentSensor
    {    
        public GameObject SourceGameObject { get; set; }
        public bool Visable { get; set; }
        public GameObject FxPrefab { get; set; }
        public GameObject SoundPrefab { get; set; }

        public EFXType FXType = EFXType.EFXT_SCENE_FX;      
        public Vector3 Position = Vector3.zero; 
        public Vector3 Rotation = Vector3.zero; 
        /// <summary>
        /// 1 keeps the prefab scale; any other value multiplies it.
        /// </summary>
        public float Scale = 1;                       
        public string AudioName = string.Empty;
    }

}
