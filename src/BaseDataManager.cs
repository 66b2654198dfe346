/*
 * Loads a set of data asset bundles (a version list, avatar elements, materials, tables, UI,
 * effects and sounds) through one persistent MonoBehaviour and hands the loaded objects out by
 * name. GetInstance creates the object on demand, and Unity then runs the Start coroutine. Start
 * reads the version database first so that GetVersion can key cached downloads, then loads each
 * database bundle in turn, fills the per-category dictionaries and finally sets m_bReady. The
 * getters read those dictionaries and fall back to the per-item request dictionaries that the
 * polling method _LoadAssetOld fills. Counters set during loading feed the progress methods, and
 * Update tracks avatars queued by PreLoadAvatar until they report loaded.
 */
using System;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
/// <summary>
/// Holds every loaded database and every per-item lookup table in instance fields, so callers must
/// reach it through GetInstance and not by adding the component to a second object.
/// </summary>
public class BaseDataManager : MonoBehaviour
{
    #region MEHTOD/FUNCTION

    //Singleton
    static BaseDataManager m_Instance = null;
    /// <summary>
    /// Lazily creates the single instance. The first call builds a new GameObject and adds this
    /// component to it, and every later call returns that same component. The Awake and Start
    /// callbacks run on that object and begin loading.
    /// </summary>
    public static BaseDataManager GetInstance()
    {
        // Unity overloads == for destroyed objects, so this also recreates the manager if the
        // earlier instance was destroyed.
        if(m_Instance == null)
        {
            GameObject TempSingleton = new GameObject("_BaseDataManager");
            m_Instance = TempSingleton.AddComponent<BaseDataManager>();
        }
        return m_Instance;
    }
    /// <summary>
    /// Kept protected so outside code does not construct the component with new; Unity creates it
    /// through AddComponent in GetInstance.
    /// </summary>
    protected BaseDataManager()
	{
	}
	void Awake()
	{
        // Keeps the manager and everything it has loaded alive across scene changes, so loading
        // happens once per session.
        DontDestroyOnLoad(this);	
	}
	
    //
    // AssetbundleName
    //
    public string GetAssetbundleBaseURL(bool bConsole)
    {
        // Picks the root folder or URL for all bundle paths, based on the running platform and, on
        // mobile, on Client.GetDownloadAsset(). The result always ends in a slash, so callers only
        // append the bundle name plus ".assetbundle". The platform log is printed only on the
        // first call, because the flag is cleared right after it.
        if (m_bShowPlatformRequest)
        {
            Debug.Log("***** BaseDataManager platform:" + Application.platform + ", bConsole:" + bConsole + " *****");
            m_bShowPlatformRequest = false;
        }

        if (Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer)
        {
            return Application.dataPath + "/AssetBundles" + "/";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // On iOS, when Client.GetDownloadAsset() returns true, bundles come from a remote http
            // server. Otherwise they come from an AssetBundles folder one level above the app data
            // path.
            if (Client.GetDownloadAsset())
                return "http://203.0.113.10:8888/quamezo03/AssetBundles_IOS/";
            else
                return "file://" + Application.dataPath + "/../" + "AssetBundles" + "/";
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            // On Android the remote choice works as it does on iOS. The local choice is a jar:file
            // URL pointing inside the package at its assets folder, because on Android
            // Application.dataPath is the package file itself.
            if (Client.GetDownloadAsset())
            {
                return "http://203.0.113.10:8888/quamezo03/AssetBundles_Android/";
            }
            else
            {
                return "jar:file://" + Application.dataPath + "!/" + "assets/"; 
            }
        }
        else
        {
            // Editor and desktop builds, and any platform not listed above, read from an
            // AssetBundles folder placed beside the data folder.
            return "file://" + Application.dataPath + "/../" + "AssetBundles" + "/";
        }
    }

    //
    // Create WWW Play
    //
    private WWW CreateVersionWWWObject(string AssetName)
    {
        // Builds the full URL for one bundle. For example, "UIDatabase" becomes the base URL plus
        // "UIDatabase.assetbundle".
        String _URL = GetAssetbundleBaseURL(false) + AssetName + ".assetbundle";
        // Only http(s) URLs go through the version-keyed cache. For those, GetVersion must already
        // work, which means m_VersionHolder must be loaded or GetVersion throws.
        if(_URL.StartsWith("http"))
        {
            // LoadFromCacheOrDownload reuses the cached copy while the version number is unchanged
            // and downloads again when it differs, so bumping a version in the version database
            // forces a refresh.
            return WWW.LoadFromCacheOrDownload(_URL, GetVersion(AssetName));
        }
        else
        {
            // Local file and jar URLs are read directly with no cache or version lookup.
            return new WWW(_URL);
        }
    }

    //
    // Start Combine AvatarBase
    //
    IEnumerator Start()
    {
        // Unity runs this IEnumerator Start as a coroutine. Each yield on a WWW waits until that
        // request finishes, so the databases load one after another in this order. Setting
        // m_bVersionDone here lets GetCurrentConfigProgress start returning real ratios at once
        // instead of 0.
        m_bVersionDone = true;
        Debug.Log("BaseDataManager Begin! ");
        // Resets the timer so the time logged by GetReadyToUse measures only this load sequence.
        m_BeginTime = DateTime.Now;
		String _URL = GetAssetbundleBaseURL(false);
		
        
        // VersionDatabase Load...
        
        m_VersionDataBaseWWW = new WWW(_URL + "VersionDatabase" + ".assetbundle"); 
        yield return m_VersionDataBaseWWW;
        // From here on GetVersion works, so every later CreateVersionWWWObject call can build
        // versioned cache requests.
        m_VersionHolder = (VersionHolder)m_VersionDataBaseWWW.assetBundle.mainAsset;

        // AvatarElementsDataBase Load...
        m_AvatarElementDataBaseWWW = CreateVersionWWWObject("CharacterElementDatabase");
        yield return m_AvatarElementDataBaseWWW;

        // MaterialDatabase Load...
        m_MaterialDataBaseWWW = CreateVersionWWWObject("AvatarMaterials");
        yield return m_MaterialDataBaseWWW;

        // TableDatabase Load...
        m_TableDataBaseWWW = CreateVersionWWWObject("TableDatabase");
        yield return m_TableDataBaseWWW;

        // UIDatabase Load...
        m_UIDataBaseWWW = CreateVersionWWWObject("UIDatabase");
        yield return m_UIDataBaseWWW;

        // FXDatabase Assetbundle Load...
        m_FXDataBaseWWW = CreateVersionWWWObject("FXDatabase");
        yield return m_FXDataBaseWWW;

        // SoundDatabase Assetbundle Load...
        m_SoundDataBaseWWW = CreateVersionWWWObject("SoundDatabase");
        yield return m_SoundDataBaseWWW;

        // Sort AvatarElement
        InitAvatartElementsDataBase();

        // Each holder's content count becomes the denominator of that category's progress ratio.
        // The matching AlreadyDownloaded counter is raised once per object loaded below. For
        // example, a UI holder listing 4 names reports 0.5 once two of them are loaded.
        m_TableHolder = (TableHolder)m_TableDataBaseWWW.assetBundle.mainAsset;
        m_TableAssetbundlesDownloadedCount = (float)m_TableHolder.m_Content.Count;
        m_MaterialHolder = (TableHolder)m_MaterialDataBaseWWW.assetBundle.mainAsset;
        m_MaterialAssetbundlesDownloadedCount = (float)m_MaterialHolder.m_Content.Count;
        m_UIHolder = (TableHolder)m_UIDataBaseWWW.assetBundle.mainAsset;
        m_UIAssetbundlesDownloadedCount = (float)m_UIHolder.m_Content.Count;
        m_SoundHolder = (TableHolder)m_SoundDataBaseWWW.assetBundle.mainAsset;
        m_SoundAssetbundlesDownloadedCount = (float)m_SoundHolder.m_Content.Count;
        m_FXHolder = (TableHolder)m_FXDataBaseWWW.assetBundle.mainAsset;
        m_FxAssetbundlesDownloadedCount = (float)m_FXHolder.m_Content.Count;

        // Tables are loaded all at once as TextAssets and keyed by object name. The indexer
        // overwrites on a duplicate name, while the later count still rises once per object.
        foreach (UnityEngine.Object Obj in m_TableDataBaseWWW.assetBundle.LoadAll(typeof(TextAsset)))
        {
            m_TableDateObjects[Obj.name] = Obj;
            ++m_TableAssetbundlesAlreadyDownloaded;
        }
        
        // Materials are keyed by name with Add, which throws ArgumentException if two materials in
        // the bundle share a name. That would end this coroutine before m_bReady is set.
        foreach (UnityEngine.Object Obj in m_MaterialDataBaseWWW.assetBundle.LoadAll(typeof(Material)))
        {
            m_MaterialGameObjects.Add(Obj.name, (Material)Obj);
            ++m_MaterialAssetbundlesAlreadyDownloaded;
        }

        // Loads each UI object listed in the holder from the UI bundle. The yield of a plain value
        // waits one frame per item, which spreads the work over frames. The counter rises only
        // after the frame wait, so progress trails the actual load by a frame.
        foreach (string UIName in m_UIHolder.m_Content)
        {
            m_UIDataObjects[UIName] = m_UIDataBaseWWW.assetBundle.Load(UIName, typeof(UnityEngine.Object));
            yield return 1;
            ++m_UIAssetbundlesAlreadyDownloaded;
        }

        // Effects use the same one-per-frame pattern as UI, reading names from the FX holder and
        // objects from the FX bundle.
        foreach (string _FXName in m_FXHolder.m_Content)
        {
            m_FXDataObjects[_FXName] = m_FXDataBaseWWW.assetBundle.Load(_FXName, typeof(UnityEngine.Object));
            yield return 1;
            ++m_FxAssetbundlesAlreadyDownloaded;
        }

        // Each sound name refers to its own separate bundle, fetched through
        // CreateVersionWWWObject. Each one is awaited in turn, so total time grows with the number
        // of sounds.
        foreach (string _SoundName in m_SoundHolder.m_Content)
        {
            WWW _SoundWWW = CreateVersionWWWObject(_SoundName);
            yield return _SoundWWW;
            // Only the main asset of each sound bundle is kept.
            m_SoundDataObjects[_SoundName] = _SoundWWW.assetBundle.mainAsset;
            // Unload(false) frees the bundle's compressed data but keeps the already extracted
            // main asset, so the object stored above stays usable.
            _SoundWWW.assetBundle.Unload(false);
            ++m_SoundAssetbundlesAlreadyDownloaded;
        }

        Debug.Log("BaseDataManager all done!");
        // Only set after every category is in its dictionary. GetReadyToUse, Update and
        // GetPreLoadAvatarProgress all wait on this flag.
        m_bReady = true;
    }

    // ----------------------------------------------------------Avatar----------------------------------------------------------

    bool _LoadAssetOld()
    {
        #region 
        // Polling form of the load sequence. Each call creates any request not yet started, then
        // returns false at the first request still pending, so it must be called repeatedly until
        // it returns true. It fills the per-item request dictionaries that the getters use when
        // the Start-filled dictionaries are empty, and it sets m_bReady to its own result.
        String _URL = GetAssetbundleBaseURL(false);

                // ----------------------------------------------------------Version----------------------------------------------------------
                if (!m_bVersionDone)
                {
                    // The version request is created only once. It is checked on every call until
                    // it finishes, and then m_bVersionDone stops the check.
                    if (null == m_VersionDataBaseWWW)
                    {
                        m_VersionDataBaseWWW = new WWW(_URL + "VersionDatabase" + ".assetbundle");
                    }
                    if (!m_VersionDataBaseWWW.isDone)
                    {
                            return false;
                    }
                    else
                    {
                        m_VersionHolder = (VersionHolder)m_VersionDataBaseWWW.assetBundle.mainAsset;
                        m_bVersionDone = true;
                    }
                }
                // ----------------------------------------------------------Version----------------------------------------------------------

                // ----------------------------------------------------------Avatar----------------------------------------------------------

                if (null == m_AvatarElementDataBaseWWW)
                {
                    // From here each database request is created on the first call that reaches
                    // this point. Later calls only check isDone, which keeps the load order Start
                    // uses without a coroutine.
                    m_AvatarElementDataBaseWWW = WWW.LoadFromCacheOrDownload(_URL + "CharacterElementDatabase" + ".assetbundle", GetVersion("CharacterElementDatabase"));
                }
                if (!m_AvatarElementDataBaseWWW.isDone)
                {
                    return false;
                }


                // Sorts avatar elements only once, the first time the element database is done.
                if (null == m_SortedElements)
                {
                    InitAvatartElementsDataBase();
                }

                if (null == m_MaterialDataBaseWWW)
                {
                    m_MaterialDataBaseWWW = WWW.LoadFromCacheOrDownload(_URL + "AvatarMaterials" + ".assetbundle", GetVersion("CharacterElementDatabase"));
                }
                if (!m_MaterialDataBaseWWW.isDone)
                {
                    return false;

                }
                // ----------------------------------------------------------Avatar----------------------------------------------------------

                // ----------------------------------------------------------Table----------------------------------------------------------

                if (null == m_TableDataBaseWWW)
                {
                    m_TableDataBaseWWW = WWW.LoadFromCacheOrDownload(_URL + "TableDatabase" + ".assetbundle", GetVersion("TableDatabase"));
                }
                if (!m_TableDataBaseWWW.isDone)
                {
                    return false;

                }
                // ----------------------------------------------------------Table----------------------------------------------------------

                // ----------------------------------------------------------UI----------------------------------------------------------

                if (null == m_UIDataBaseWWW)
                {
                    m_UIDataBaseWWW = WWW.LoadFromCacheOrDownload(_URL + "UIDatabase" + ".assetbundle", GetVersion("UIDatabase"));
                }
                if (!m_UIDataBaseWWW.isDone)
                {
                    return false;

                }
                // ----------------------------------------------------------UI----------------------------------------------------------

                // ----------------------------------------------------------FX----------------------------------------------------------

                if (null == m_FXDataBaseWWW)
                {
                    m_FXDataBaseWWW = WWW.LoadFromCacheOrDownload(_URL + "FXDatabase" + ".assetbundle", GetVersion("FXDatabase"));
                }
                if (!m_FXDataBaseWWW.isDone)
                {
                    return false;

                }
                // ----------------------------------------------------------FX----------------------------------------------------------

                // ----------------------------------------------------------Sound----------------------------------------------------------

                if (null == m_SoundDataBaseWWW)
                {
                    m_SoundDataBaseWWW = WWW.LoadFromCacheOrDownload(_URL + "SoundDatabase" + ".assetbundle", GetVersion("SoundDatabase"));
                }
                if (!m_SoundDataBaseWWW.isDone)
                {
                    return false;

                }
                // ----------------------------------------------------------Sound----------------------------------------------------------

                // ----------------------------------------------------------Other----------------------------------------------------------
        int tempCount = 0;
                // The content counts are reset to the holder sizes on every call that gets this
                // far. These are the denominators of the progress ratios.
                TableHolder _tempTableHolder = (TableHolder)m_TableDataBaseWWW.assetBundle.mainAsset;
        m_TableAssetbundlesDownloadedCount = (float)_tempTableHolder.m_Content.Count;
                TableHolder _tempMaterialHolder = (TableHolder)m_MaterialDataBaseWWW.assetBundle.mainAsset;
                m_MaterialAssetbundlesDownloadedCount = (float)_tempMaterialHolder.m_Content.Count;
                TableHolder _tempUIHolder = (TableHolder)m_UIDataBaseWWW.assetBundle.mainAsset;
                m_UIAssetbundlesDownloadedCount = (float)_tempUIHolder.m_Content.Count;
                TableHolder _tempSoundHolder = (TableHolder)m_SoundDataBaseWWW.assetBundle.mainAsset;
                m_SoundAssetbundlesDownloadedCount = (float)_tempSoundHolder.m_Content.Count;
                TableHolder _tempFXHolder = (TableHolder)m_FXDataBaseWWW.assetBundle.mainAsset;
                m_FxAssetbundlesDownloadedCount = (float)_tempFXHolder.m_Content.Count;

                // All table requests already started must finish before any new ones are added or
                // later categories are touched.
                foreach (AssetBundleRequest ABRequest in m_TableDateRequests.Values)
                {
                    if (!ABRequest.isDone)
                    {
                        return false;
                    }
                }

                foreach (string s in _tempTableHolder.m_Content)
                {
                    if (!m_TableDateRequests.ContainsKey(s))
                    {
                        // Starts one async load per listed table name that has no request yet. The
                        // progress value added to the counter is the request's progress at the
                        // moment it is created, and it is not updated later.
                        m_TableDateRequests.Add(s, m_TableDataBaseWWW.assetBundle.LoadAsync(s, typeof(TextAsset)));
                        m_TableAssetbundlesAlreadyDownloaded += m_TableDateRequests[s].progress;
                ++tempCount;
                    }
                }

                // The material pattern matches the table pattern: wait for earlier requests, then
                // start one typed async request per missing name.
                foreach (AssetBundleRequest ABRequest in m_MaterialDateRequests.Values)
                {
                    if (!ABRequest.isDone)
                    {
                        return false;
                    }
                }

                foreach (string s in _tempMaterialHolder.m_Content)
                {
                    if (!m_MaterialDateRequests.ContainsKey(s))
                    {

                        m_MaterialDateRequests.Add(s, m_MaterialDataBaseWWW.assetBundle.LoadAsync(s, typeof(Material)));
                        m_MaterialAssetbundlesAlreadyDownloaded += m_MaterialDateRequests[s].progress;

                ++tempCount;
                    }
                }

                foreach (AssetBundleRequest ABRequest in m_UIDateRequests.Values)
                {
                    if (!ABRequest.isDone)
                    {
                        return false;
                    }
                }

                // UI entries are requested as generic objects, so GetUI returns whatever type the
                // bundle stored under that name.
                foreach (string s in _tempUIHolder.m_Content)
                {
                    if (!m_UIDateRequests.ContainsKey(s))
                    {

                        m_UIDateRequests.Add(s, m_UIDataBaseWWW.assetBundle.LoadAsync(s, typeof(UnityEngine.Object)));
                        m_UIAssetbundlesAlreadyDownloaded += m_UIDateRequests[s].progress;

                ++tempCount;
                    }
                }

                // Copies finished material assets into the name-keyed material dictionary,
                // skipping names already present so repeated polls do not throw on Add.
                foreach (AssetBundleRequest ABRequest in m_MaterialDateRequests.Values)
                {
                    if (!m_MaterialGameObjects.ContainsKey(ABRequest.asset.name))
                    {
                        m_MaterialGameObjects.Add(ABRequest.asset.name, (Material)ABRequest.asset);
                    }
                }

                // Effects, like sounds below, are separate bundles named after each holder entry.
                // They are fetched as version-keyed downloads, and not as requests on the database
                // bundle.
                foreach (WWW www in m_FXDataWWWs.Values)
                {
                    if (!www.isDone)
                    {
                    return false;
                    }
                }

                foreach (string s in _tempFXHolder.m_Content)
                {
                    if (!m_FXDataWWWs.ContainsKey(s))
                    {
                        m_FXDataWWWs.Add(s, WWW.LoadFromCacheOrDownload(_URL + s + ".assetbundle", GetVersion(s)));
                        m_FxAssetbundlesAlreadyDownloaded += m_FXDataWWWs[s].progress;
                ++tempCount;
                    }
                }

                foreach (WWW www in m_SoundDataWWWs.Values)
                {
                    if (!www.isDone)
                    {
                        return false;
                    }
                }

                foreach (string s in _tempSoundHolder.m_Content)
                {
                    if (!m_SoundDataWWWs.ContainsKey(s))
                    {
                        m_SoundDataWWWs.Add(s, WWW.LoadFromCacheOrDownload(_URL + s + ".assetbundle", GetVersion(s)));
                        m_SoundAssetbundlesAlreadyDownloaded += m_SoundDataWWWs[s].progress;
                ++tempCount;
                    }
                }

                // ----------------------------------------------------------Other----------------------------------------------------------

                bool aa = true;
                foreach (AssetBundleRequest ABRequest in m_TableDateRequests.Values)
                {
                    if (!ABRequest.isDone)
                    {
                        aa = false;
                    }
                }

                foreach (AssetBundleRequest ABRequest in m_MaterialDateRequests.Values)
                {
                    if (!ABRequest.isDone)
                    {
                        aa = false;
                    }
                }

                foreach (AssetBundleRequest ABRequest in m_UIDateRequests.Values)
                {
                    if (!ABRequest.isDone)
                    {
                        aa = false;
                    }
                }

                foreach (WWW www in m_FXDataWWWs.Values)
                {
                    if (!www.isDone)
                    {
                        aa = false;
                    }
                }

                foreach (WWW www in m_SoundDataWWWs.Values)
                {
                    if (!www.isDone)
                    {
                        aa = false;
                    }
                }
        // Once everything is done, adds an instantiated copy of each material whose name is not in
        // the dictionary yet. The ContainsKey check makes repeated calls add nothing new.
        if (aa)
                    foreach (AssetBundleRequest ABRequest in m_MaterialDateRequests.Values)
                    {
                        if (!m_MaterialGameObjects.ContainsKey(ABRequest.asset.name))
                        {
                            m_MaterialGameObjects.Add(ABRequest.asset.name, (Material)GameObject.Instantiate(ABRequest.asset));
                        }
                    }
                m_bReady = aa;
                return m_bReady;
        #endregion
    }

    /// <summary>
    /// Makes sure the load time is logged only the first time GetReadyToUse sees the manager ready.
    /// </summary>
    bool m_ComputeLoadTime = false;
    /// <summary>
    /// Callers poll this to learn when Start has finished. On the first call that finds m_bReady
    /// true it logs the Milliseconds component of the TimeSpan since m_BeginTime.
    /// </summary>
    public bool GetReadyToUse()
    {
        if (m_bReady)
        {
            if (!m_ComputeLoadTime)
            {
                m_ComputeLoadTime = true;
                Debug.Log("BaseDataManager Loading time = " + (DateTime.Now - m_BeginTime).Milliseconds);
            }
            return m_bReady;
        }
        else
        {
            return false;
        }
    }
    //
    // Pre-Load Avatar External
    //
    List<string> m_PreLoadAvatarNames = new List<string>();
    /// <summary>
    /// Each frame after loading, checks every queued preload name and drops the ones whose base
    /// bundle has finished and whose element reports IsLoaded. The avatar key is the text before
    /// the first underscore, so "Name_Part" looks up avatar "Name" and element "Name_Part". Calling
    /// GetAvatarBase also starts that avatar's download the first time it is seen.
    /// </summary>
    public void Update()
    {
        #region
        if (!m_bReady)
        {
            return;
        }

        if (m_PreLoadAvatarNames.Count == 0)
        {
            return;
        }
        // Walks the list backwards so that RemoveAt does not shift entries that have not been
        // checked yet.
        for (int _iPreLoadID = m_PreLoadAvatarNames.Count - 1; _iPreLoadID >= 0; --_iPreLoadID)
        {
            string[] _AvatarType = m_PreLoadAvatarNames[_iPreLoadID].Split('_');
            string _strAvatarName = _AvatarType[0];

            bool _bReady = true;
            if (GetAvatarBase(_strAvatarName).isDone == false)
            {
                _bReady = false;
            }
            // GetAvatarElement returns null when the key or the element is not found, and then
            // this line throws. Every queued name must therefore match an avatar key and an
            // element texture name.
            if (GetAvatarElement(_strAvatarName, m_PreLoadAvatarNames[_iPreLoadID]).IsLoaded == false)
            {
                _bReady = false;
            }

            if (_bReady == true)
            {
                m_PreLoadAvatarNames.RemoveAt(_iPreLoadID);
            }
        }
        #endregion
    }

    /// <summary>
    /// Queues a composite avatar key for Update to track. A name already in the list is not added
    /// again, so each key counts once in the progress ratio.
    /// </summary>
    public void PreLoadAvatar(string MaterialName)
    {
        #region
        if (m_PreLoadAvatarNames.Contains(MaterialName) == false)
        {
            m_PreLoadAvatarNames.Add(MaterialName);
        }
        #endregion
    }
    //
    // Pre-Unload Avatar External
    //
    public void UnloadAvatar(string MaterialName, bool UnloadFullBody)
    {
    }

    /// <summary>
    /// Returns 0 before loading finishes and 1 when nothing is left in the queue. Otherwise each
    /// queued name adds two values between 0 and 1, one for the base download and one for the
    /// element, and the sum is divided by twice the count. For example, two entries with base 1 and
    /// 0.5 and element 1 and 0 give 2.5 / 4 = 0.625. Because Update removes finished entries, the
    /// ratio measures only the ones still pending.
    /// </summary>
    public float GetPreLoadAvatarProgress()
    {
        #region
        if (!m_bReady)
        {
            return 0.0f;
        }
        float _fNeedProgressCount = (float)m_PreLoadAvatarNames.Count;
        if (_fNeedProgressCount == 0)
        {
            return 1.0f;
        }

        float _fPreLoadProgress = 0.0f;
        for (int _iPreLoadID = m_PreLoadAvatarNames.Count - 1; _iPreLoadID >= 0; --_iPreLoadID)
        {
            string[] _AvatarType = m_PreLoadAvatarNames[_iPreLoadID].Split('_');
            string _strAvatarName = _AvatarType[0];

            _fPreLoadProgress += GetAvatarBase(_strAvatarName).progress;
            _fPreLoadProgress += GetAvatarElement(_strAvatarName, m_PreLoadAvatarNames[_iPreLoadID]).Progress;
        }
        Debug.Log("BaseDataManager. GetPreLoadAvatarProgress: Progress[" + _fPreLoadProgress + "]Count[" + _fNeedProgressCount * 2.0f + "]");
        return _fPreLoadProgress / (_fNeedProgressCount * 2.0f);
        #endregion
    }
    //
    // UI、FX、Audio、Map...
    //

    public TextAsset GetTable(string TableName)
    {
        #region
        // A null table WWW means loading has not reached tables yet, so nothing can be served.
        if (m_TableDataBaseWWW == null)
        {
            Debug.LogError("GetTable : TableDataBaseWWW is empty!");
            return null;
        }

        // When Start has filled the object dictionary, that is the only source. A missing name
        // then yields null without logging, because the null cast to TextAsset stays null.
        if (m_TableDateObjects.Count != 0)
        {
            UnityEngine.Object obj = null;
            m_TableDateObjects.TryGetValue(TableName, out obj);
            return (TextAsset)obj;
        }

        // Otherwise falls back to the async requests made by _LoadAssetOld. The asset may still be
        // null if that request has not finished.
        if (!m_TableDateRequests.ContainsKey(TableName))
        {
            Debug.LogError("GetTable : Table Date Name [" + TableName + "] TableHolder not find!");
            return null;
        }
        return (TextAsset)m_TableDateRequests[TableName].asset;
        #endregion
    }

    // ----------------------------------------------------------Avatar----------------------------------------------------------
    //
    // Get AvatarElement via AvatarKey.
    // 
    public AvatarElement GetAvatarElement(string AvatarKey, string BodyKey)
    {
        #region
        // Throws if m_SortedElements is still null, that is, before the element database has been
        // sorted. Searches every category of the avatar and returns the first element whose
        // texture name contains BodyKey as a substring. The order in which Dictionary enumerates
        // categories is not specified, so a BodyKey found in several categories may match any of
        // them.
        if (!m_SortedElements.ContainsKey(AvatarKey))
        {
            Debug.LogError("GetAvatarElement. AvatarKey:" + AvatarKey + "no find.");
            return null;
        }
        else
        {
            foreach (KeyValuePair<ElementCategoryKey, List<AvatarElement>> kvp in m_SortedElements[AvatarKey])
            {
                foreach (AvatarElement avatarElement in m_SortedElements[AvatarKey][kvp.Key])
                {
                    if (avatarElement.m_strTextureName.Contains(BodyKey))
                    {
                        return avatarElement;
                    }
                }
            }
        }
        Debug.LogError("GetAvatarElement. BodyKey:" + BodyKey + "no find.");
        return null;
        #endregion
    }

    //
    // Get AvatarBase via AvatarKey.
    //
    public WWW GetAvatarBase(string AvatarKey)
    {
        #region
        // Starts and caches one download per avatar key, for the bundle named key + "_FB", with
        // its version looked up under that same name. Later calls return the same WWW, so callers
        // can poll its isDone and progress.
        if (!m_AvatarBaseWWWs.ContainsKey(AvatarKey))
        {
            WWW _Base = WWW.LoadFromCacheOrDownload(GetAssetbundleBaseURL(false) + AvatarKey + "_FB" + ".assetbundle", GetVersion(AvatarKey + "_FB"));
            m_AvatarBaseWWWs.Add(AvatarKey, _Base);

        }
        return m_AvatarBaseWWWs[AvatarKey];
        #endregion
    }
    // ----------------------------------------------------------Avatar----------------------------------------------------------

    // ----------------------------------------------------------Material----------------------------------------------------------
    //
    // Get Material via MaterialName.
    //
    public Material GetMaterial(string MaterialName, Texture2D texture2d)
    {
        #region
        // Returns the shared material stored under this name, so any change made to it is seen by
        // every user of that name.
        if (!m_MaterialGameObjects.ContainsKey(MaterialName))
        {
            Debug.LogError("GetMaterial : Material Date Name [" + MaterialName + "] not find!");
            return null;
        }
        // The texture is assigned only while _MainTex is empty. The first caller's texture stays,
        // and textures passed by later callers are ignored.
        if (m_MaterialGameObjects[MaterialName].GetTexture("_MainTex") == null)
        {
            m_MaterialGameObjects[MaterialName].SetTexture("_MainTex", texture2d);
        }
        return m_MaterialGameObjects[MaterialName];
        #endregion
    }

    /// <summary>
    /// Same lookup without touching any texture. Logs and returns null for an unknown name.
    /// </summary>
    public Material GetMaterial(string MaterialName)
    {
       #region
        if (!m_MaterialGameObjects.ContainsKey(MaterialName))
        {
            Debug.LogError("GetMaterial : Material Date Name [" + MaterialName + "] not find!");
            return null;
        }
        return m_MaterialGameObjects[MaterialName];
        #endregion
    }
    // ----------------------------------------------------------Material----------------------------------------------------------

    // ----------------------------------------------------------UI----------------------------------------------------------
    //
    // Get UI via UIName.
    //
    public UnityEngine.Object GetUI(string UIName)
    {
        #region
        // Follows the GetTable pattern. Objects loaded by Start are used when present, and a
        // missing name returns null silently. Otherwise the request dictionary from _LoadAssetOld
        // is used.
        if (m_UIDataBaseWWW == null)
        {
            Debug.LogError("GetUI : UIDataBaseWWW is empty!");
            return null;
        }


        if (m_UIDataObjects.Count != 0)
        {
            UnityEngine.Object obj = null;
            m_UIDataObjects.TryGetValue(UIName, out obj);
            return obj;
        }

        if (!m_UIDateRequests.ContainsKey(UIName))
        {
            Debug.LogError("GetUI : UI Date Name [" + UIName + "] not find!");
            return null;
        }
        return m_UIDateRequests[UIName].asset;
        #endregion
    }
    // ----------------------------------------------------------UI----------------------------------------------------------

    // ----------------------------------------------------------FX----------------------------------------------------------
    //
    // Get FX via FXName.
    //
    public UnityEngine.Object GetFX(string FXName)
    {
        #region
        // Follows the same pattern, except the fallback reads the main asset of a separate
        // per-effect bundle. That bundle's assetBundle is available only after its download has
        // finished.
        if (m_FXDataBaseWWW == null)
        {
            Debug.LogError("GetFX : FXDataBaseWWW is empty!");
            return null;
        }

        if (m_FXDataObjects.Count != 0)
        {
            UnityEngine.Object obj = null;
            m_FXDataObjects.TryGetValue(FXName, out obj);
            return obj;
        }

        if (!m_FXDataWWWs.ContainsKey(FXName))
        {
            Debug.LogError("GetFX :FX Date Name [" + FXName + "] not find!");
            return null;
        }
        return m_FXDataWWWs[FXName].assetBundle.mainAsset;
        #endregion
    }
    // ----------------------------------------------------------FX----------------------------------------------------------

    // ----------------------------------------------------------Sound----------------------------------------------------------
    //
    // Get Sound via SoundName.
    //
    public UnityEngine.Object GetSound(string SoundName)
    {
        #region
        // Same pattern as GetFX. Start-loaded sounds come first, and the fallback reads the main
        // asset of each sound's own bundle downloaded by _LoadAssetOld.
        if (m_SoundDataBaseWWW == null)
        {
            Debug.LogError("GetSound : SoundDataBaseWWW is empty!");
            return null;
        }

        if (m_SoundDataObjects.Count != 0)
        {
            UnityEngine.Object obj = null;
            m_SoundDataObjects.TryGetValue(SoundName, out obj);
            return obj;
        }

        if (!m_SoundDataWWWs.ContainsKey(SoundName))
        {
            Debug.LogError("GetSound :Sound Date Name [" + SoundName + "] not find!");
            return null;
        }
        return m_SoundDataWWWs[SoundName].assetBundle.mainAsset;

        #endregion
    }
    // ----------------------------------------------------------Sound----------------------------------------------------------

    //
    // Get Version via VersionName.
    //
    public int GetVersion(string VersionName)
    {
        #region
        // Scans the version list in order and returns the first entry whose file name contains
        // VersionName as a substring, so entry order matters when one name is part of another.
        // Throws if the version database is not loaded yet. An unknown name logs an error and
        // returns version 0, which is still passed on to the cache as-is.
        foreach (VersionDate date in m_VersionHolder.m_Content)
        {
            if (date.m_strFilNameName.Contains(VersionName))
            {
                Debug.Log("GetVersion : AssetBundle Name [" + VersionName + "] Version [" + date.m_nVersion.ToString() + "]");
                return date.m_nVersion;
            }
        }
        Debug.LogError("GetVersion : AssetBundle Name [" + VersionName + "] not find!");
        return 0;
        #endregion
    }

    //
    // Calculation CurrentConfigPage Loading Progress.
    //
    float m_TableAssetbundlesAlreadyDownloaded = 0;
    /// <summary>
    /// Each category has a pair of counters. The first of each pair (this field's predecessor, the
    /// "AlreadyDownloaded" one) grows as items load. The "DownloadedCount" one, like this field,
    /// holds the holder's content count. Both are floats so their ratio divides without integer
    /// truncation.
    /// </summary>
    float m_TableAssetbundlesDownloadedCount = 0;
    float m_MaterialAssetbundlesAlreadyDownloaded = 0;
    float m_MaterialAssetbundlesDownloadedCount = 0;
    float m_UIAssetbundlesAlreadyDownloaded = 0;
    float m_UIAssetbundlesDownloadedCount = 0;
    float m_FxAssetbundlesAlreadyDownloaded = 0;
    float m_FxAssetbundlesDownloadedCount = 0;
    float m_SoundAssetbundlesAlreadyDownloaded = 0;
    float m_SoundAssetbundlesDownloadedCount = 0;

    /// <summary>
    /// Returns 0 until the version step has begun. After that it averages the five category ratios
    /// with equal weight, whatever their item counts. For example, tables 1, materials 1, UI 0.5,
    /// effects 0 and sounds 0 give 2.5 / 5 = 0.5. Avatar elements are not part of this figure.
    /// </summary>
    public float GetCurrentConfigProgress()
    {
        #region
        if (!m_bVersionDone)
        {
            return 0.0f;
        }

        float _fCalculateCount = 5.0f;
        float _fCalculateProgress = 0.0f;

        _fCalculateProgress += GetTableCurrentConfigProgress();
        _fCalculateProgress += GetMaterialCurrentConfigProgress();
        _fCalculateProgress += GetUICurrentConfigProgress();
        _fCalculateProgress += GetFXCurrentConfigProgress();
        _fCalculateProgress += GetSoundCurrentConfigProgress();
        return _fCalculateProgress / _fCalculateCount;
        #endregion
    }
    /// <summary>
    /// A category whose count is still 0, because it has not started or lists no items, reports 0
    /// and not a division by zero. The four methods below follow the same rule for their own
    /// counters.
    /// </summary>
    public float GetTableCurrentConfigProgress()
    {
        #region
        return 0 == m_TableAssetbundlesDownloadedCount ? 0.0f : m_TableAssetbundlesAlreadyDownloaded / m_TableAssetbundlesDownloadedCount;
        #endregion
    }

    public float GetMaterialCurrentConfigProgress()
    {
        #region
        return 0 == m_MaterialAssetbundlesDownloadedCount ? 0.0f : m_MaterialAssetbundlesAlreadyDownloaded / m_MaterialAssetbundlesDownloadedCount;
        #endregion
    }

    public float GetUICurrentConfigProgress()
    {
        #region
        return 0 == m_UIAssetbundlesDownloadedCount ? 0.0f : m_UIAssetbundlesAlreadyDownloaded / m_UIAssetbundlesDownloadedCount;
        #endregion	
    }

    public float GetFXCurrentConfigProgress()
    {
        #region
        return 0 == m_FxAssetbundlesDownloadedCount ? 0.0f : m_FxAssetbundlesAlreadyDownloaded / m_FxAssetbundlesDownloadedCount;
        #endregion
    }

    public float GetSoundCurrentConfigProgress()
    {
        #region
        return 0 == m_SoundAssetbundlesDownloadedCount ? 0.0f : m_SoundAssetbundlesAlreadyDownloaded / m_SoundAssetbundlesDownloadedCount;
        #endregion
    }

    //
    //  Sorted AvatarElement
    //
    void InitAvatartElementsDataBase()
    {
        #region
        // Rebuilds the avatar lookup from scratch as avatar key, then category, then list of
        // elements, so a second call discards the earlier grouping. The avatar key is the bundle
        // name up to the first underscore.
        AvatarElementHolder _ElementsHolder = (AvatarElementHolder)m_AvatarElementDataBaseWWW.assetBundle.mainAsset;
        m_SortedElements = new Dictionary<string, Dictionary<ElementCategoryKey, List<AvatarElement>>>();
        foreach (AvatarElement _Element in _ElementsHolder.m_Content)
        {
            string[] _arrayAvatarKey = _Element.m_strAssetBundleName.Split('_');
            string _strAvatarKey = _arrayAvatarKey[0];
            // The category comes from substring tests on the bundle name, tried in this fixed
            // order, and the first match wins. A name containing both "FA" and "BY" is filed as a
            // face, and one containing none of the tested codes is logged and skipped.
            ElementCategoryKey _ElementCategory = ElementCategoryKey.ECK_FACE;
            if (_Element.m_strAssetBundleName.Contains("FA"))
            {
                _ElementCategory = ElementCategoryKey.ECK_FACE;
            }
            else if (_Element.m_strAssetBundleName.Contains("BY"))
            {
                _ElementCategory = ElementCategoryKey.ECK_BODY;
            }
            else if (_Element.m_strAssetBundleName.Contains("HA"))
            {
                _ElementCategory = ElementCategoryKey.ECK_HAIR;
            }
            else if (_Element.m_strAssetBundleName.Contains("AT01"))
            {
                _ElementCategory = ElementCategoryKey.ECK_AT01;
            }
            else if (_Element.m_strAssetBundleName.Contains("AT02"))
            {
                _ElementCategory = ElementCategoryKey.ECK_AT02;
            }
            else if (_Element.m_strAssetBundleName.Contains("AT03"))
            {
                _ElementCategory = ElementCategoryKey.ECK_AT03;
            }
            else if (_Element.m_strAssetBundleName.Contains("AT04"))
            {
                _ElementCategory = ElementCategoryKey.ECK_AT04;
            }
            else if (_Element.m_strAssetBundleName.Contains("AT05"))
            {
                _ElementCategory = ElementCategoryKey.ECK_AT05;
            }
            else if (_Element.m_strAssetBundleName.Contains("AT06"))
            {
                _ElementCategory = ElementCategoryKey.ECK_AT06;
            }
            else if (_Element.m_strAssetBundleName.Contains("AT07"))
            {
                _ElementCategory = ElementCategoryKey.ECK_AT07;
            }
            else
            {
                Debug.LogError("InitAvatartElementsDataBase. element Name [" + _Element.m_strAssetBundleName + "] Fail.");
                continue;
            }


            // Creates the inner dictionary and the list only when first needed, so avatars and
            // categories that have no elements never get empty entries.
            if (!m_SortedElements.ContainsKey(_strAvatarKey))
            {
                m_SortedElements.Add(_strAvatarKey, new Dictionary<ElementCategoryKey, List<AvatarElement>>());
            }

            if (!m_SortedElements[_strAvatarKey].ContainsKey(_ElementCategory))
            {
                m_SortedElements[_strAvatarKey].Add(_ElementCategory, new List<AvatarElement>());
            }

            m_SortedElements[_strAvatarKey][_ElementCategory].Add(_Element);
        }
        #endregion
    }
    #endregion

    #region DATAMEMBER

    //Download
    WWW m_AvatarElementDataBaseWWW = null;
    /// <summary>
    /// Filled by InitAvatartElementsDataBase and read by GetAvatarElement. It stays null until the
    /// element database has been sorted.
    /// </summary>
    public Dictionary<string, Dictionary<ElementCategoryKey, List<AvatarElement>>> m_SortedElements = null;
    /// <summary>
    /// The per-avatar base download cache used by GetAvatarBase. Its entries are never removed.
    /// </summary>
    Dictionary<string, WWW> m_AvatarBaseWWWs = new Dictionary<string, WWW>();

    WWW m_TableDataBaseWWW = null;
    /// <summary>
    /// The request dictionaries in this block are filled only by _LoadAssetOld. The object
    /// dictionaries are filled by Start, and the getters prefer them whenever they are not empty.
    /// </summary>
    Dictionary<string, AssetBundleRequest> m_TableDateRequests = new Dictionary<string, AssetBundleRequest>();
    Dictionary<string, UnityEngine.Object> m_TableDateObjects = new Dictionary<string, UnityEngine.Object>();

    WWW m_MaterialDataBaseWWW = null;
    Dictionary<string, AssetBundleRequest> m_MaterialDateRequests = new Dictionary<string, AssetBundleRequest>();
    Dictionary<string, Material> m_MaterialGameObjects = new Dictionary<string, Material>();

    WWW m_UIDataBaseWWW= null;
    Dictionary<string, AssetBundleRequest> m_UIDateRequests = new Dictionary<string, AssetBundleRequest>();
    Dictionary<string, UnityEngine.Object> m_UIDataObjects = new Dictionary<string, UnityEngine.Object>();

    WWW m_FXDataBaseWWW = null;
    /// <summary>
    /// Effects and sounds keep one download per item, because each item is a separate bundle, and
    /// not async requests on the database bundle.
    /// </summary>
    Dictionary<string, WWW> m_FXDataWWWs = new Dictionary<string, WWW>();
    Dictionary<string, UnityEngine.Object> m_FXDataObjects = new Dictionary<string, UnityEngine.Object>();

    WWW m_SoundDataBaseWWW = null;
    Dictionary<string, WWW> m_SoundDataWWWs = new Dictionary<string, WWW>();
    Dictionary<string, UnityEngine.Object> m_SoundDataObjects = new Dictionary<string, UnityEngine.Object>();

    WWW m_VersionDataBaseWWW = null;
    VersionHolder m_VersionHolder = null;
    /// <summary>
    /// Guards GetCurrentConfigProgress and the version step of _LoadAssetOld. Start sets it before
    /// the version database has actually arrived.
    /// </summary>
    bool m_bVersionDone = false;

    /// <summary>
    /// Lets GetAssetbundleBaseURL print its platform log only once.
    /// </summary>
    bool m_bShowPlatformRequest = true;

    /// <summary>
    /// Set only at the end of Start or by _LoadAssetOld, and never cleared again.
    /// </summary>
    bool m_bReady = false;

    // Time Count
    DateTime m_BeginTime = System.DateTime.Now;

    /// <summary>
    /// The content lists read by Start. Their counts are the progress denominators, and the UI,
    /// effect and sound lists also give the names to load.
    /// </summary>
    TableHolder m_TableHolder = null;
    TableHolder m_MaterialHolder = null;
    TableHolder m_UIHolder = null;
    TableHolder m_SoundHolder = null;
    TableHolder m_FXHolder = null;
    #endregion
}
