/*
 * Holds an audio name on a scene object and mirrors it into an XML record. Set fills the shared
 * name, tag and local transform through SetShapeArgumentData, then copies AudioName, which
 * SpawnImport writes back onto a spawned copy.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace Spawn
{
    public class AudioShapeArgument : ShapeArgument
    {
        public static string ArgumentDataClassName = "AudioShapeArgumentData";

        [XmlAttribute("AudioName")]
        public string AudioName = string.Empty;
    }

    public class AudioShapeArgumentData : ShapeArgumentData
    {
        public AudioShapeArgument Data;

        public AudioShapeArgumentData()
        {
            Data = new AudioShapeArgument();
        }

        public void Set(AudioShape Shape)
        {
            // A base-typed local is needed to pass Data by ref; it refers to the same object, so
            // the writes land in Data.
            ShapeArgument _Data = Data;
            SetShapeArgumentData(Shape.gameObject, ref _Data);
            Data.AudioName = Shape.AudioName;
        }
    }

    public class AudioShape : MonoBehaviour 
    {
        public string AudioName = string.Empty;

		// Use this for initialization
		void Start () {
		
		}
		
		// Update is called once per frame
		void Update () {
		
		}
    }
}
