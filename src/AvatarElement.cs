/*
 * Describes one avatar part stored in an asset bundle and loads it in steps. The WWW property
 * downloads the bundle or reads it from the cache. It keeps one request per bundle name, shared by
 * all elements. Polling IsLoaded starts asynchronous loads of the renderer object, the texture and
 * the bone names once the download ends, and reports true when all three have finished. The Get
 * methods instantiate or read those assets and need IsLoaded to have returned true first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using EntityLibrary;

[Serializable]
public class AvatarElement
{
    /// <summary>
    /// Name of the texture asset in the bundle; it is also used as the material lookup key.
    /// </summary>
    public string m_strTextureName;
    public string m_strAssetBundleName;

    /// <summary>
    /// Null until IsLoaded first sees a finished download; Unload resets it to null.
    /// </summary>
    private AssetBundleRequest m_GameObjectRequest;
    private AssetBundleRequest m_TextureRequest;
    private AssetBundleRequest m_BoneNameRequest;

    public AvatarElement(string name, string bundleName)
    {
        m_strTextureName = name;
        m_strAssetBundleName = bundleName;
    }

    /// <summary>
    /// Static cache keyed by bundle name, so elements that share a bundle share one download.
    /// </summary>
    static private Dictionary<string, WWW> m_WWWs = new Dictionary<string, WWW>();

    public WWW WWW
    {
        get
        {
            if (!m_WWWs.ContainsKey(m_strAssetBundleName))
            {
                // Only the text before the first '.' picks the version; for example "hair.bundle"
                // uses version key "hair".
                string[] temp = m_strAssetBundleName.Split(new char[1] { '.' });
                m_WWWs.Add(m_strAssetBundleName, WWW.LoadFromCacheOrDownload(BaseDataManager.GetInstance().GetAssetbundleBaseURL(false) + m_strAssetBundleName, BaseDataManager.GetInstance().GetVersion(temp[0])));
            }

            return m_WWWs[m_strAssetBundleName];
        }
    }

    /// <summary>
    /// Must be polled repeatedly: the first call after the download finishes starts the three asset
    /// loads, and later calls wait for them.
    /// </summary>
    public bool IsLoaded
    {
        get
        {
            if (!WWW.isDone)
                return false;
            // A finished download without a bundle is logged and reported as not loaded on every
            // poll.
            if (WWW.assetBundle == null)
            {
                Debug.LogError("AvatarElement. Load failed[" + m_strAssetBundleName + "]: " + WWW.error);
                return false;
            }

            if (m_GameObjectRequest == null)
                m_GameObjectRequest = WWW.assetBundle.LoadAsync("rendererobject", typeof(GameObject));
            if (m_TextureRequest == null)
                m_TextureRequest = WWW.assetBundle.LoadAsync(m_strTextureName, typeof(Texture2D));
            if (m_BoneNameRequest == null)
                m_BoneNameRequest = WWW.assetBundle.LoadAsync("bonenames", typeof(StringHolder));

            // All three loads must be done; the texture and bone names are read later by casts on
            // .asset.
            if (!m_GameObjectRequest.isDone)
                return false;
            if (!m_TextureRequest.isDone)
                return false;
            if (!m_BoneNameRequest.isDone)
                return false;

            return true;
        }
    }

    /// <summary>
    /// Averages four stages equally: download, object, texture and bone names.
    /// </summary>
    public float Progress
    {
        get
        {
            float tempProgress = 0f;
            tempProgress += WWW.progress;
            // While downloading, only the first quarter is filled; for example, download progress
            // 0.6 gives 0.15.
            if (!WWW.isDone) return tempProgress / 4;
            Debug.Log("AvatarElement. Progress: 1[" + WWW.progress + "].");

            // Requests not yet created add 0, so progress can drop back until IsLoaded has started
            // them.
            if (m_GameObjectRequest != null)
            {
                tempProgress += m_GameObjectRequest.progress;
                Debug.Log("AvatarElement. Progress: 2[" + m_GameObjectRequest.progress + "].");
            }

            if (m_TextureRequest != null)
            {
                tempProgress += m_TextureRequest.progress;
                Debug.Log("AvatarElement. Progress: 3[" + m_TextureRequest.progress + "].");
            }

            if (m_BoneNameRequest != null)
            {
                tempProgress += m_BoneNameRequest.progress;
                Debug.Log("AvatarElement. Progress: 4[" + m_BoneNameRequest.progress + "].");
            }
                
            Debug.Log("AvatarElement. Progress:All[" + tempProgress + "].");
            return tempProgress / (4);
        }
    }

    /// <summary>
    /// Resetting the requests makes the next IsLoaded start new loads; the cached WWW entry itself
    /// stays in the static map.
    /// </summary>
    public void Unload(bool UnloadAllloadedObjects)
    {
        if (WWW != null)
        {
            WWW.assetBundle.Unload(UnloadAllloadedObjects);
            m_GameObjectRequest = null;
            m_TextureRequest = null;
            m_BoneNameRequest = null;
        }
    }

	/// <summary>
	/// Each call makes a new clone with the material applied; the cast throws if the renderer is
	/// not a SkinnedMeshRenderer.
	/// </summary>
	public SkinnedMeshRenderer GetSkinnedMeshRenderer()
	{
		GameObject temp = (GameObject)GameObject.Instantiate(m_GameObjectRequest.asset);
        temp.renderer.material = BaseDataManager.GetInstance().GetMaterial(m_strTextureName, (Texture2D)m_TextureRequest.asset);
		return (SkinnedMeshRenderer)temp.renderer;
	}

    public MeshRenderer GetMeshRenderer()
    {
        GameObject temp = (GameObject)GameObject.Instantiate(m_GameObjectRequest.asset);
        temp.renderer.material = BaseDataManager.GetInstance().GetMaterial(m_strTextureName, (Texture2D)m_TextureRequest.asset); 
        return (MeshRenderer)temp.renderer;
    }

    public GameObject GetGameObject()
    {
        GameObject temp = (GameObject)GameObject.Instantiate(m_GameObjectRequest.asset);
        return temp;
    }

    /// <summary>
    /// Returns the array held by the loaded asset itself.
    /// </summary>
    public string[] GetBoneNames()
    {
        StringHolder temp = (StringHolder)m_BoneNameRequest.asset;
        return temp.content;
    }
}

/// <summary>
/// ScriptableObject that stores a list of avatar elements as an asset.
/// </summary>
public class AvatarElementHolder:ScriptableObject
{
	public List<AvatarElement> m_Content = null;
}
