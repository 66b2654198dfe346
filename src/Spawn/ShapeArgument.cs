/*
 * Defines the fields every spawn record shares and the step that fills them from a live
 * GameObject. The shape-specific Set methods call SetShapeArgumentData first and add their own
 * fields afterwards.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;

namespace Spawn
{
    public class ShapeArgument
    {
        private const string LOG_SCOPE = "ShapeArgument";

        [XmlAttribute("Name")]
        public string Name = string.Empty;

        [XmlAttribute("Tag")]
        public string Tag = string.Empty;

        /// <summary>
        /// Having no XmlAttribute, the transform fields serialize as child elements; all three hold
        /// local values copied from the transform.
        /// </summary>
        public Vector3 Position = Vector3.zero;
        public Quaternion Rotation = Quaternion.identity;
        public Vector3 Scale = new Vector3(1.0f, 1.0f, 1.0f);
    }

    public class ShapeArgumentData
    {
        private const string LOG_SCOPE = "ShapeArgumentData";
        public ShapeArgumentData()
        {
        }

        public void SetShapeArgumentData(GameObject Shape, ref ShapeArgument Data)
        {
            // A null shape only logs a warning and leaves Data holding its previous values.
            if (Shape == null)
            {
                Peldevio.PeldevioDebug.Warning(LOG_SCOPE, "Shape == null");
                return;
            }

            Data.Name = Shape.name;
            Data.Position = Shape.transform.localPosition;
            Data.Rotation = Shape.transform.localRotation;
            Data.Scale = Shape.transform.localScale;
            Data.Tag = Shape.tag;
        }
    }
}
