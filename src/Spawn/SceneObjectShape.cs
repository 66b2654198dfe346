/*
 * Tags a scene object with an avatar ID and pairs it with an XML record. Set copies the shared
 * name, tag and local transform and then AvatarID, which SpawnImport writes back onto the spawned
 * copy.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace Spawn
{
    public class SceneObjectShapeArgument : ShapeArgument
    {
        public static string ArgumentDataClassName = "SceneObjectShapeArgumentData";

        /// <summary>
        /// Stored as an XML attribute on the record element.
        /// </summary>
        [XmlAttribute("AvatarID")]
        public int AvatarID;
    }

    public class SceneObjectShapeArgumentData : ShapeArgumentData
    {
        public SceneObjectShapeArgument Data;

        public SceneObjectShapeArgumentData()
        {
            Data = new SceneObjectShapeArgument();
        }

        public void Set(SceneObjectShape Shape)
        {
            ShapeArgument _Data = Data;
            SetShapeArgumentData(Shape.gameObject, ref _Data);
            Data.AvatarID = Shape.AvatarID;
        }
    }


    //編輯器構件
    [ExecuteInEditMode] 
    public class SceneObjectShape : MonoBehaviour 
    {
		//------------------------------------------------------------------------------
		//資料成員
		//------------------------------------------------------------------------------
        public int AvatarID;
  
		//------------------------------------------------------------------------------
		//函式成員	
		//------------------------------------------------------------------------------
		// Use this for initialization
		void Start () {
        
		}
		
		// Update is called once per frame
		void Update () 
		{
            // Runs in the editor too because of ExecuteInEditMode, so a negative AvatarID such as
            // -1 becomes 0 on the next update.
            AvatarID = Mathf.Clamp(AvatarID, 0, int.MaxValue);
        }
     }  
}
