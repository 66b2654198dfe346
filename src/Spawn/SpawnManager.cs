/*
 * Thin singleton front for spawning. Deserialize and Release forward to the SpawnImport singleton,
 * and the two path constants match the literals SpawnImport builds its file and Resources paths
 * from.
 */
using UnityEngine;
namespace Spawn
{
    public class SpawnManager
    {
        public const string SpawnPath       = "Resources/Spawn/";
        public const string SpawnDirectoryName = "Spawn/";

        private static SpawnManager m_Instance;
        protected SpawnManager()
        {
        }
        /// <summary>
        /// The finalizer also releases SpawnImport, and through it FXManager.
        /// </summary>
        ~SpawnManager()
        {
            Release();
        }
        public static SpawnManager GetInstance()
        {
            if (m_Instance == null)
            {
                m_Instance = new SpawnManager();
            }

            return m_Instance;
        }

        public bool Deserialize(string ScenePath)
        {
            return SpawnImport.GetInstance().Deserialize(ScenePath);
        }

        public void Release()
        {
            SpawnImport.GetInstance().Release();
        }
    }
}
