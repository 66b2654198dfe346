/*
 * Records only the shared name, tag and local transform of a plain GameObject that has no shape
 * component; SpawnImport acts on such a record only when its tag is MainCamera.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace Spawn
{
    public class OtherShapeArgument : ShapeArgument
    {

        public static string ArgumentDataClassName = "OtherShapeArgumentData";
    }

    public class OtherShapeArgumentData : ShapeArgumentData
    {
        public OtherShapeArgument Data;

        public OtherShapeArgumentData()
        {
            Data = new OtherShapeArgument();
        }

        public void Set(GameObject Shape)
        {
            ShapeArgument _Data = Data;
            SetShapeArgumentData(Shape, ref _Data);
        }
    }


}
