/*
 * Carries the name of an effect on a scene object and pairs it with an XML record. Set copies the
 * shared name, tag and local transform, then FXName. On import, SpawnImport plays the named effect
 * on the spawned copy when FXName is not empty.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace Spawn
{
    public class ParticleShapeArgument : ShapeArgument
    {
        public static string ArgumentDataClassName = "ParticleShapeArgumentData";

        /// <summary>
        /// An empty FXName still round-trips, but no effect is played for it on import.
        /// </summary>
        [XmlAttribute("FXName")]
        public string FXName = string.Empty;
    }

    public class ParticleShapeArgumentData : ShapeArgumentData
    {
        public ParticleShapeArgument Data;

        public ParticleShapeArgumentData()
        {
            Data = new ParticleShapeArgument();
        }

        public void Set(ParticleShape Shape)
        {
            ShapeArgument _Data = Data;
            SetShapeArgumentData(Shape.gameObject, ref _Data);
            Data.FXName = Shape.FXName;
        }
    }


    public class ParticleShape : MonoBehaviour 
    {
		//------------------------------------------------------------------------------
		//資料成員	
		//------------------------------------------------------------------------------
        public string FXName = string.Empty;
  
		//------------------------------------------------------------------------------
		//函式成員	
		//------------------------------------------------------------------------------
		// Use this for initialization
		void Start () {
		
		}
		
		// Update is called once per frame
		void Update () 
		{
		}
    }  
}
