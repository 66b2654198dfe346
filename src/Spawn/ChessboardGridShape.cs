/*
 * Marks a scene object as a chessboard grid cell with a numeric ID and pairs it with an XML
 * record. Set copies the object's name, tag and local transform and then the ID, and SpawnImport
 * restores the ID onto a spawned copy.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace Spawn
{
    public class ChessboardGridShapeArgument : ShapeArgument
    {
        public static string ArgumentDataClassName = "ChessboardGridShapeArgumentData";
        public static string ShapClassName = "ChessboardGridShape";

        /// <summary>
        /// Written as an XML attribute rather than as a child element.
        /// </summary>
        [XmlAttribute("ChessboardGridID")]
        public int ChessboardGridID;
    }

    public class ChessboardGridShapeArgumentData : ShapeArgumentData
    {
        public ChessboardGridShapeArgument Data;

        public ChessboardGridShapeArgumentData()
        {
            Data = new ChessboardGridShapeArgument();
        }

        public void Set(ChessboardGridShape Shape)
        {
            ShapeArgument _Data = Data;
            SetShapeArgumentData(Shape.gameObject, ref _Data);
            Data.ChessboardGridID = Shape.ChessboardGridID;
        }
    }


//編輯器構件
[ExecuteInEditMode] 
    public class ChessboardGridShape : MonoBehaviour
    {
        //------------------------------------------------------------------------------
        //資料成員
        //------------------------------------------------------------------------------
        public int ChessboardGridID;

        //------------------------------------------------------------------------------
        //函式成員	
        //------------------------------------------------------------------------------
        // Use this for initialization
        void Start () {
		
        }
		
        // Update is called once per frame
        void Update () 
        {
            // ExecuteInEditMode makes this run in the editor as well, so a negative ID typed in
            // the inspector, such as -3, is pulled back to 0 on the next update.
            ChessboardGridID = Mathf.Clamp(ChessboardGridID, 0, int.MaxValue);
        }
    }
}
