/*
 * Rebuilds scene content from an XML spawn file. Deserialize finds the file for a scene and hands
 * each child of its Root element to DeserializeParser, which picks the record type by element
 * name, rebuilds the record with XmlSerializer and passes it to a Create method. Most Create
 * methods instantiate the prefab at Resources/Spawn/<Tag>, place it under RootScene with the
 * record's name and local transform, and copy the shape-specific value onto its shape component.
 * The camera record instead moves the existing main camera. Release calls FXManager's Release;
 * FXManager also plays the effects started here.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Text;

namespace Spawn
{
    public class SpawnImport
    {
        private const string LOG_SCOPE = "SpawnImport";

        /// <summary>
        /// Single shared instance, created on first use by GetInstance.
        /// </summary>
        private static SpawnImport m_Instance;

        //這個變數紀錄場景中object的原點,這樣匯進的object會放進場景中
        public GameObject RootScene;

        protected SpawnImport()
        {
        }

        /// <summary>
        /// The finalizer calls Release, so FXManager is also released when the garbage collector
        /// finalizes this instance, not only on an explicit call.
        /// </summary>
        ~SpawnImport()
        {
            Release();
        }
        public static SpawnImport GetInstance()
        {
            if (m_Instance == null)
            {
                m_Instance = new SpawnImport();
            }

            return m_Instance;
        }

        public bool Deserialize(string ScenePath)
        {
            // The spawn file is named after the scene. A path like Assets/Scenes/Town.unity gives
            // Town, and the file read is Application.dataPath + /Resources/Spawn/Town.xml.
            string _SceneName = Path.GetFileNameWithoutExtension(ScenePath);

            // Load general region setting main instance file
            string _SpawnFilePath = Application.dataPath + "/Resources/Spawn/" + _SceneName + ".xml";

            // Check file exist
            if (!File.Exists(_SpawnFilePath))
            {
                Peldevio.PeldevioDebug.Warning(LOG_SCOPE, "File is not exist:" + _SpawnFilePath);
                return false;
            }

            XmlDocument _XmlDocument = new XmlDocument();
            // With no resolver set, the document does not fetch external DTDs or entities while
            // loading.
            _XmlDocument.XmlResolver = null;
            _XmlDocument.Load(_SpawnFilePath);

            //get all of the node
            XmlNodeList _XmlNodeList = _XmlDocument.SelectSingleNode("Root").ChildNodes; 

            // Each child node is passed on, including nodes whose name matches no record type;
            // DeserializeParser skips those.
            foreach (XmlNode _XmlNode in _XmlNodeList) 
            {
                DeserializeParser(_XmlNode);
            }

            Peldevio.PeldevioDebug.Log(LOG_SCOPE, "Save " + ScenePath + "is ok " + "Path: " + _SpawnFilePath);

            // True only means the file was found and walked; records that failed to spawn are
            // reported by warnings, not by this result.
            return true;
        }

        public void Release()
        {
            FX.FXManager.GetInstance().Release();
        }

        private void DeserializeParser(XmlNode _XmlElementGameObject)
        {
            // Each ArgumentDataClassName equals its record class name, which XmlSerializer uses as
            // the default root element name. The element name alone therefore selects both the
            // serializer and the Create method.
            if (_XmlElementGameObject.Name.Equals(SceneObjectShapeArgument.ArgumentDataClassName))
            {
                SceneObjectShapeArgumentData _SceneObjectShapeArgumentData = DeserializeObject(_XmlElementGameObject.OuterXml, ESpawnShapeType.ESST_SCENE_OBIECT) as SceneObjectShapeArgumentData;

                CreateSceneObject(_SceneObjectShapeArgumentData.Data);
            }
            else if (_XmlElementGameObject.Name.Equals(ChessboardGridShapeArgument.ArgumentDataClassName))
            {
                ChessboardGridShapeArgumentData _ChessboardGridShapeArgumentData = DeserializeObject(_XmlElementGameObject.OuterXml, ESpawnShapeType.ESST_CHESSBOARD_GRID) as ChessboardGridShapeArgumentData;

                CreateChessboardGrid(_ChessboardGridShapeArgumentData.Data);
            }
            else if (_XmlElementGameObject.Name.Equals(ParticleShapeArgument.ArgumentDataClassName))
            {
                ParticleShapeArgumentData _ParticleShapeArgumentData = DeserializeObject(_XmlElementGameObject.OuterXml, ESpawnShapeType.ESST_PARTICLE) as ParticleShapeArgumentData;

                CreateParticle(_ParticleShapeArgumentData.Data);
            }
            else if (_XmlElementGameObject.Name.Equals(AudioShapeArgument.ArgumentDataClassName))
            {
                AudioShapeArgumentData _AudioShapeArgumentData = DeserializeObject(_XmlElementGameObject.OuterXml, ESpawnShapeType.ESST_AUDIO) as AudioShapeArgumentData;

                CreateAudio(_AudioShapeArgumentData.Data);
            }
            else if (_XmlElementGameObject.Name.Equals(OtherShapeArgument.ArgumentDataClassName))
            {
                OtherShapeArgumentData _OtherShapeArgumentData = DeserializeObject(_XmlElementGameObject.OuterXml, ESpawnShapeType.ESST_OTHER_OBJECT) as OtherShapeArgumentData;

                // DeserializeObject returns a non-record for an unknown type, which the as cast
                // turns into null, hence this check.
                if ((_OtherShapeArgumentData == null) || (_OtherShapeArgumentData.Data == null))
                {
                    Peldevio.PeldevioDebug.Warning(LOG_SCOPE, "_OtherShapeArgumentData is not exist");
                    return;
                }
                
                // Records with any other tag are read and then dropped.
                if (_OtherShapeArgumentData.Data.Tag == "MainCamera")
                {
                    CreateCamera(_OtherShapeArgumentData.Data);
                }
            }
        }

        private void CreateChessboardGrid(ChessboardGridShapeArgument Data)
        {
            GameObject _CloneGameObject = CreateGameObject(Data);
            if (_CloneGameObject == null)
            {
                Peldevio.PeldevioDebug.Warning(LOG_SCOPE, "_CloneGameObject == null");
                return;
            }

            // The prefab must carry the matching shape component. If it does not, the instance
            // still stays in the scene with its name and transform set, but no ID.
            ChessboardGridShape _CloneChessboardGridShape = _CloneGameObject.GetComponent<ChessboardGridShape>();
            if (_CloneChessboardGridShape == null)
            {
                Peldevio.PeldevioDebug.Warning(LOG_SCOPE, "_CloneChessboardGridShape == null");
                return;
            }

            int _ChessboardGridID = Data.ChessboardGridID;
            _CloneChessboardGridShape.ChessboardGridID = _ChessboardGridID;
        }

        private void CreateSceneObject(SceneObjectShapeArgument Data)
        {
            GameObject _CloneGameObject = CreateGameObject(Data);
            if (_CloneGameObject == null)
            {
                Peldevio.PeldevioDebug.Warning(LOG_SCOPE, "_CloneGameObject == null");
                return;
            }

            SceneObjectShape _CloneSceneObjectShape = _CloneGameObject.GetComponent<SceneObjectShape>();
            if (_CloneSceneObjectShape == null)
            {
                Peldevio.PeldevioDebug.Warning(LOG_SCOPE, "_CloneSceneObjectShape == null");
                return;
            }

            int _AvatarID = Data.AvatarID;
            _CloneSceneObjectShape.AvatarID = _AvatarID;
        }

        private void CreateParticle(ParticleShapeArgument Data)
        {
            GameObject _CloneGameObject = CreateGameObject(Data);
            if (_CloneGameObject == null)
            {
                Peldevio.PeldevioDebug.Warning(LOG_SCOPE, "_CloneGameObject == null");
                return;
            }

            ParticleShape _CloneSceneObjectShape = _CloneGameObject.GetComponent<ParticleShape>();
            if (_CloneSceneObjectShape == null)
            {
                Peldevio.PeldevioDebug.Warning(LOG_SCOPE, "_CloneSceneObjectShape == null");
                return;
            }
            
            // An empty FXName spawns the object without an effect. Otherwise the effect is started
            // through an environment sensor whose source is the clone.
            string _FXName = Data.FXName;
            if (!_FXName.Equals(string.Empty))
            {
                FX.FXEnvironmentSensor Sensor = new FX.FXEnvironmentSensor();
                Sensor.SourceGameObject = _CloneGameObject;

                FX.FXManager.GetInstance().PlayFX(Sensor, _FXName);
            }

            // The name is copied even when empty, so the component mirrors the record.
            _CloneSceneObjectShape.FXName = Data.FXName;
        }

        private void CreateAudio(AudioShapeArgument Data)
        {
            GameObject _CloneGameObject = CreateGameObject(Data);
            if (_CloneGameObject == null)
            {
                Peldevio.PeldevioDebug.Warning(LOG_SCOPE, "_CloneGameObject == null");
                return;
            }

            AudioShape _CloneAudioShape = _CloneGameObject.GetComponent<AudioShape>();
            if (_CloneAudioShape == null)
            {
                Peldevio.PeldevioDebug.Warning(LOG_SCOPE, "_CloneAudioShape == null");
                return;
            }
   
            _CloneAudioShape.AudioName = Data.AudioName;
        }

        /// <summary>
        /// Creates nothing; it renames and moves the existing object tagged MainCamera, so a scene
        /// without one leaves the record unused.
        /// </summary>
        private void CreateCamera(OtherShapeArgument Data)
        {
            if ((Data == null) || (Data.Tag != "MainCamera"))
            {
                Peldevio.PeldevioDebug.Warning(LOG_SCOPE, "Data.Tag != \"MainCamera");
                return;
            }

            GameObject _MainCamera = GameObject.FindWithTag("MainCamera");
            if (_MainCamera == null)
            {
                Peldevio.PeldevioDebug.Warning(LOG_SCOPE, "_MainCamera == null");
                return;
            }
            
            _MainCamera.name = Data.Name;
            _MainCamera.transform.localPosition = Data.Position;
            _MainCamera.transform.localRotation = Data.Rotation;
            _MainCamera.transform.localScale = Data.Scale;
        }

        /// <summary>
        /// The Tag doubles as the prefab name: a record tagged Tree loads Resources/Spawn/Tree. A
        /// missing record or prefab returns null, which each caller checks.
        /// </summary>
        private GameObject CreateGameObject(ShapeArgument Data)
        {
            if (Data == null)
            {
                Peldevio.PeldevioDebug.Warning(LOG_SCOPE, "GameObjectShapeArgument is not exist");
                return null;
            }

            string ResourcesObjectPath =  "Spawn/" + Data.Tag;

            UnityEngine.Object _ResourcesObject = Resources.Load(ResourcesObjectPath);
            if (_ResourcesObject == null)
            {
                Peldevio.PeldevioDebug.Warning(LOG_SCOPE, "_ResourcesObject == null");
                return null;
            }

            //create GameObject instance in the scene
            GameObject _CloneGameObject = GameObject.Instantiate(_ResourcesObject) as GameObject;

            #region copy GameObject to Current Scene

            // Parenting happens before the local transform is set, so the stored values end up
            // relative to RootScene. With no RootScene, the object stays at the top level and its
            // local values equal world values.
            if (RootScene != null)
            {
                _CloneGameObject.transform.parent = RootScene.transform;
            }
            
            #endregion

            _CloneGameObject.name = Data.Name;
            _CloneGameObject.transform.localPosition = Data.Position;
            _CloneGameObject.transform.localRotation = Data.Rotation;
            _CloneGameObject.transform.localScale = Data.Scale;

            return _CloneGameObject;
        }

        private byte[] StringToUTF8ByteArray(string pXmlString)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            byte[] byteArray = encoding.GetBytes(pXmlString);
            return byteArray;
        }

        /// <summary>
        /// Builds a serializer for the requested record type and deserializes the XML text through
        /// an in-memory UTF-8 byte stream.
        /// </summary>
        private object DeserializeObject(string pXmlizedString, ESpawnShapeType ObjectType)
        {
            XmlSerializer _XmlSerializer = null;

            switch (ObjectType)
            {
                case ESpawnShapeType.ESST_SCENE_OBIECT:
                    _XmlSerializer = new XmlSerializer(typeof(SceneObjectShapeArgumentData));
                break;
                case ESpawnShapeType.ESST_CHESSBOARD_GRID:
                    _XmlSerializer = new XmlSerializer(typeof(ChessboardGridShapeArgumentData));
                break;
                case ESpawnShapeType.ESST_PARTICLE:
                    _XmlSerializer = new XmlSerializer(typeof(ParticleShapeArgumentData));
                break;
                case ESpawnShapeType.ESST_OTHER_OBJECT:
                    _XmlSerializer = new XmlSerializer(typeof(OtherShapeArgumentData));
                break;
                case ESpawnShapeType.ESST_AUDIO:
                    _XmlSerializer = new XmlSerializer(typeof(AudioShapeArgumentData));
                break;

                default:
                    Peldevio.PeldevioDebug.Error(LOG_SCOPE, "沒有這個類型:" + ObjectType);
                    // Returning string.Empty keeps the result non-null, but every caller casts
                    // with as, so it still arrives there as null.
                    return string.Empty;
            }
            MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(pXmlizedString));
            return _XmlSerializer.Deserialize(memoryStream);
        }  
    }
}
