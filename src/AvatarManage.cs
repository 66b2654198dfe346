/*
 * Builds and maintains a configurable character avatar. It records a material name for each
 * ElementCategoryKey, resolves those names to AvatarElement entries through BaseDataManager, and,
 * once the base bundle and the elements have loaded, combines the elements whose bundle name lacks
 * "AT" into the base model's SkinnedMeshRenderer and parents the others onto named bones. Requests
 * made before BaseDataManager reports ready are queued in the m_ReadyToUse fields and replayed by
 * Update. ChangeAvatar and ChangeElement only record the wanted configuration and raise flags;
 * Update polls IsElementAsyncFinish and IsAttachAsyncFinish each frame, and these do the actual
 * rebuild when loading completes. PlayAnimation and the rebuild share m_CurrentAnimationKey and a
 * weapon-specific clip prefix.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AvatarManage : MonoBehaviour
{
    /// <summary>
    /// Cross-fade duration, in seconds, passed to Animation.CrossFade by PlayAnimation.
    /// </summary>
    const float m_fFadeLength = 0.6f;
    public Material m_ChangeMaterial;
    public GameObject m_ChangeAnimation;
    /// <summary>
    /// Sum of the base bundle's and each configured element's download progress, snapshotted by
    /// UpdateAssetbundlesAlreadyDownloaded when a configuration is requested; GetProgress measures
    /// progress relative to this baseline.
    /// </summary>
    public float m_AssetbundlesAlreadyDownloaded;

    public delegate void OnAnimationEnd(string AvatarName, string AnimationName);

    /// <summary>
    /// Built avatar instance, parented under this object by Update; null until the first rebuild
    /// completes and again after Leave.
    /// </summary>
    private GameObject m_AvatarGameObject;
    /// <summary>
    /// Set when a whole new avatar must be instantiated and cleared by IsElementAsyncFinish once it
    /// has built one. While it is set, IsAttachAsyncFinish refuses to place attachments because the
    /// bones they hang on do not exist yet.
    /// </summary>
    private bool m_bNewAvatarRequested;
    /// <summary>
    /// Set when a non-attachment element changes on the existing avatar, so the next finished load
    /// re-combines meshes into the current root instead of instantiating a new one.
    /// </summary>
    private bool m_bChangeElement;
    /// <summary>
    /// Set when attachment slots need placing on bones; Update clears it once IsAttachAsyncFinish
    /// returns true.
    /// </summary>
    private bool m_bChangeElementForAttach;
    /// <summary>
    /// Latched to true on the first frame BaseDataManager reports ready and never reset in this
    /// class, not even by Leave.
    /// </summary>
    private bool m_bReadyToUse;
    /// <summary>
    /// Resolved AvatarElement per category, rebuilt from m_CurrentBodysKey; only categories with a
    /// non-empty name get an entry.
    /// </summary>
    private Dictionary<ElementCategoryKey, AvatarElement> m_CurrentConfiguration = new Dictionary<ElementCategoryKey, AvatarElement>();
    public List<string> m_BodysKey = new List<string>();
    public string m_CurrentAvatarKey = string.Empty;
    /// <summary>
    /// Chosen material name per category, with string.Empty meaning no element. Most code reads it
    /// with the indexer, so every category below ECK_MAX should be present.
    /// </summary>
    public Dictionary<ElementCategoryKey, string> m_CurrentBodysKey = new Dictionary<ElementCategoryKey, string>();
    /// <summary>
    /// Avatar key recorded while not ready; Update replays it through ChangeAvatar.
    /// </summary>
    private string m_ReadyToUseAvatarKey = string.Empty;
    /// <summary>
    /// Per-category names recorded while not ready; Update replays them with the queued avatar key
    /// or one by one through ChangeElement.
    /// </summary>
    private Dictionary<ElementCategoryKey, string> m_ReadyToUseBodysKey = new Dictionary<ElementCategoryKey, string>();
    /// <summary>
    /// Objects currently parented onto avatar bones, keyed by attachment slot; destroyed when a new
    /// avatar is built and in Leave.
    /// </summary>
    private Dictionary<ElementCategoryKey, GameObject> m_AttachGameObject = new Dictionary<ElementCategoryKey,GameObject>();
    /// <summary>
    /// Unprefixed clip key. The rebuild prepends m_WeaponName to it and falls back through RUN,
    /// IDLE01 and ALERT when that clip is missing.
    /// </summary>
    public string m_CurrentAnimationKey = "ALERT";
    /// <summary>
    /// Clip-name prefix for the equipped weapon class, set by the item-based ChangeAvatar
    /// overloads; empty until one of them runs.
    /// </summary>
    private string m_WeaponName = string.Empty;

    void Awake()
    {
        
    }

    // Use this for initialization
    void Start()
    {
        // Pads both name tables with an empty entry per category. The ContainsKey guard keeps
        // entries that a request made before Start already stored, and avoids the exception Add
        // throws on a duplicate key.
        for (int i = 0; i < (int)ElementCategoryKey.ECK_MAX; ++i)
        {
            if (!m_CurrentBodysKey.ContainsKey((ElementCategoryKey)(i)))
            {
                m_CurrentBodysKey.Add((ElementCategoryKey)(i), string.Empty);
            }
            if (!m_ReadyToUseBodysKey.ContainsKey((ElementCategoryKey)(i)))
            {
                m_ReadyToUseBodysKey.Add((ElementCategoryKey)(i), string.Empty);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Runs once: on the first frame the data is ready, queued requests are replayed.
        if (m_bReadyToUse == false && GetReadyToUse())
        {
            // The flag is set before replaying so the calls below take their ready paths;
            // otherwise they would only queue themselves again.
            m_bReadyToUse = true;

            // A queued avatar key means a full avatar with the queued names. Queuing through
            // ChangeElement also records an avatar key, so those requests take this path too.
            if (m_ReadyToUseAvatarKey != string.Empty)
            {
                ChangeAvatar(m_ReadyToUseAvatarKey, m_ReadyToUseBodysKey);
                m_ReadyToUseAvatarKey = string.Empty;
            }
            else
            {
                // Without a queued avatar key, each queued name is applied as a single element
                // change and its slot is emptied.
                for (int i = 0; i < (int)ElementCategoryKey.ECK_MAX; ++i)
                {
                    if (m_ReadyToUseBodysKey[(ElementCategoryKey)i] != string.Empty)
                    {
                        ChangeElement(m_ReadyToUseBodysKey[(ElementCategoryKey)i]);
                        m_ReadyToUseBodysKey[(ElementCategoryKey)i] = string.Empty;
                    }
                }
            }
        }
        if (m_bReadyToUse == false)
            return;

        // Either kind of rebuild request waits for loading. IsElementAsyncFinish performs the
        // rebuild itself when it returns true, and the result is then placed under this object.
        if (m_bNewAvatarRequested == true || m_bChangeElement == true)
        {
            if (IsElementAsyncFinish())
            {
                // Reparenting keeps the world transform, so the local position, rotation and scale
                // are reset afterwards to put the avatar at this object's origin.
                m_AvatarGameObject.transform.parent = base.gameObject.transform;
                m_AvatarGameObject.name = m_CurrentAvatarKey;
                m_AvatarGameObject.transform.localPosition = Vector3.zero;
                m_AvatarGameObject.transform.localRotation = new Quaternion();
                m_AvatarGameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                // The collider added by Generate is removed here, and the check at the end of
                // Update adds a fresh one. Destroy takes effect after the current frame's updates,
                // so the re-add happens on a later frame, once the rebuilt mesh is in place.
                Destroy(m_AvatarGameObject.GetComponent("BoxCollider"));
            }
        }
        // Attachment placement is polled separately. IsAttachAsyncFinish stays false while a new
        // avatar is pending, so attachments are placed only after the avatar rebuild.
        if (m_bChangeElementForAttach == true)
        {
            if (IsAttachAsyncFinish())
            {
                m_bChangeElementForAttach = false;
            }
        }
        // Keeps a BoxCollider on the avatar; this also re-adds the one removed after a rebuild.
        if (m_AvatarGameObject && m_AvatarGameObject.GetComponent("BoxCollider") == null)
        {
            m_AvatarGameObject.AddComponent<BoxCollider>();
        }
    }

    /// <summary>
    /// Static, so callers can check readiness without an instance; it delegates to the
    /// BaseDataManager singleton.
    /// </summary>
    static public bool GetReadyToUse()
    {
        return BaseDataManager.GetInstance().GetReadyToUse();
    }

    /// <summary>
    /// Load handle of the current avatar's base bundle, looked up by m_CurrentAvatarKey on every
    /// call.
    /// </summary>
    WWW GetCurrentAvatarBase()
    {
        return BaseDataManager.GetInstance().GetAvatarBase(m_CurrentAvatarKey);
    }

    public string GetAvatarKey()
    {
        return m_CurrentAvatarKey;
    }

    /// <summary>
    /// TryGetValue leaves ReturnData null when the key is absent, so a category missing from the
    /// table, as after Leave, yields null rather than string.Empty.
    /// </summary>
    public string GetBodyKey(ElementCategoryKey Key)
    {
        string ReturnData = string.Empty;
        m_CurrentBodysKey.TryGetValue(Key, out ReturnData);
        return ReturnData;
    }
    
    /// <summary>
    /// Tears down the built avatar and its attachments, then resets the configuration, queues,
    /// flags, animation key and weapon prefix. m_bReadyToUse is kept, so later requests act at once
    /// instead of queuing.
    /// </summary>
    public void Leave()
    {
        if (m_AvatarGameObject)
        {
            Destroy(m_AvatarGameObject);
            m_AvatarGameObject = null;
        }
        foreach (GameObject Object in m_AttachGameObject.Values)
        {
            Destroy(Object);
        }
        m_AttachGameObject.Clear();

        m_CurrentConfiguration.Clear();
        m_CurrentAvatarKey = string.Empty;
        // The name tables are left empty here, not padded with a slot per category.
        m_CurrentBodysKey.Clear();
        m_ReadyToUseAvatarKey = string.Empty;
        m_ReadyToUseBodysKey.Clear();

        m_bNewAvatarRequested = false;
        m_bChangeElement = false;
        m_bChangeElementForAttach = false;
        m_CurrentAnimationKey = "ALERT";
        m_WeaponName = string.Empty;
    }

    public bool IsElementAsyncFinish()
    {
        // Everything, the base bundle and every configured element, must be loaded before a
        // rebuild. A single pending or failed download returns false, and Update retries next frame.
        if (GetCurrentAvatarBase().isDone == false || GetCurrentAvatarBase().assetBundle == null)
        {
            return false;
        }
        foreach (AvatarElement Element in m_CurrentConfiguration.Values)
        {
            if (Element.IsLoaded == false)
            {
                return false;
            }
        }

        // A new avatar replaces everything: the old attachments and the old instance are
        // destroyed, a fresh base instance is built, and both pending flags are cleared because
        // the new build includes any element change.
        if (m_bNewAvatarRequested)
        {
            foreach (GameObject Object in m_AttachGameObject.Values)
            {
                Destroy(Object);
            }
            m_AttachGameObject.Clear();
            Destroy(m_AvatarGameObject);
            m_AvatarGameObject = Generate();
            m_bNewAvatarRequested = false;
            m_bChangeElement = false;

            // Picks a clip that exists under the weapon prefix, trying the stored key first, then
            // RUN, IDLE01 and ALERT. For example, with prefix SWORD_ and key ATTACK, a missing
            // SWORD_ATTACK leads to trying SWORD_RUN. The chosen fallback stays in
            // m_CurrentAnimationKey.
            if (m_AvatarGameObject.animation[m_WeaponName + m_CurrentAnimationKey] == null)
            {
                m_CurrentAnimationKey = "RUN";
            }
            if (m_AvatarGameObject.animation[m_WeaponName + m_CurrentAnimationKey] == null)
            {
                m_CurrentAnimationKey = "IDLE01";
            }
            if (m_AvatarGameObject.animation[m_WeaponName + m_CurrentAnimationKey] == null)
            {
                m_CurrentAnimationKey = "ALERT";
            }
            // When no candidate exists, the avatar is still reported finished, only without
            // starting an animation.
            if (m_AvatarGameObject.animation[m_WeaponName + m_CurrentAnimationKey] == null)
            {
                return true;
            }
            // The chosen clip loops on layer 1 at full weight, the layer PlayAnimation uses for
            // idle, run and alert clips.
            m_AvatarGameObject.animation.Play(m_WeaponName + m_CurrentAnimationKey);
            m_AvatarGameObject.animation[m_WeaponName + m_CurrentAnimationKey].wrapMode = WrapMode.Loop;
            m_AvatarGameObject.animation[m_WeaponName + m_CurrentAnimationKey].layer = 1;
            m_AvatarGameObject.animation[m_WeaponName + m_CurrentAnimationKey].weight = 1.0f;
        }
        else                // Only Change Element, not change Avatar
        {
            // Element change only: meshes are re-combined into the existing root, so its parent,
            // transform and attachments stay.
            m_AvatarGameObject = Generate(m_AvatarGameObject);
            m_bChangeElement = false;
        }

        return true;
    }

    /// <summary>
    /// Places attachment meshes onto bones of the built avatar by name. It returns false until no
    /// new avatar is pending and the base and all elements have loaded; after that it returns true
    /// even when a bone is missing, which is only logged.
    /// </summary>
    public bool IsAttachAsyncFinish()
    {
        if (m_bNewAvatarRequested == true)
        {
            return false;
        }
        if (GetCurrentAvatarBase().isDone == false)
        {
            return false;
        }
        foreach (AvatarElement Element in m_CurrentConfiguration.Values)
        {
            if (Element.IsLoaded == false)
            {
                return false;
            }
        }

        // Every transform under the avatar, searched by name for each attachment bone.
        Transform[] BasicBones = m_AvatarGameObject.GetComponentsInChildren<Transform>();

        // Every category value from ECK_AT01 up to, but not including, ECK_MAX is treated as an
        // attachment slot.
        for (int i = (int)ElementCategoryKey.ECK_AT01; i < (int)ElementCategoryKey.ECK_MAX; ++i)
        {
            if (m_CurrentConfiguration.ContainsKey((ElementCategoryKey)(i)) == false)
            {
                continue;
            }
            string AttachName = m_CurrentConfiguration[(ElementCategoryKey)i].m_strTextureName;

            // A placed attachment whose renderer's material name already contains the configured
            // texture name is left in place, so unchanged slots are not rebuilt.
            if (m_AttachGameObject.ContainsKey((ElementCategoryKey)(i)))
            {
                MeshRenderer Renderer = m_AttachGameObject[(ElementCategoryKey)(i)].GetComponent<MeshRenderer>();

                if (Renderer.material.name.Contains(AttachName) == true)        // 같은 Attach일 경우
                {
                    continue;
                }
            }

            // For each bone name of the element, the first avatar transform with exactly that name
            // receives the element's mesh object.
            string[] Names = m_CurrentConfiguration[(ElementCategoryKey)i].GetBoneNames();
            foreach (string str in Names)
            {
                bool bExist = false;
                foreach (Transform transform in BasicBones)
                {
                    if (transform.name != str)
                    {
                        continue;
                    }

                    MeshRenderer meshRenderer = m_CurrentConfiguration[(ElementCategoryKey)i].GetMeshRenderer();
                    // The previous object for this slot is destroyed and replaced in the
                    // dictionary, so each slot maps to one object.
                    if (m_AttachGameObject.ContainsKey((ElementCategoryKey)(i)))
                    {
                        Destroy(m_AttachGameObject[(ElementCategoryKey)(i)]);
                        m_AttachGameObject[(ElementCategoryKey)(i)] = null;
                        m_AttachGameObject[(ElementCategoryKey)(i)] = meshRenderer.gameObject;
                    }
                    else
                    {
                        m_AttachGameObject.Add((ElementCategoryKey)(i), meshRenderer.gameObject);
                    }
                    // Parents the object to the bone and resets its local transform so it follows
                    // the bone.
                    m_AttachGameObject[(ElementCategoryKey)(i)].transform.parent = transform;
                    m_AttachGameObject[(ElementCategoryKey)(i)].transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                    m_AttachGameObject[(ElementCategoryKey)(i)].transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    m_AttachGameObject[(ElementCategoryKey)(i)].transform.localRotation = new Quaternion(0.0f, 0.0f, 0.0f, 0.0f);
                    bExist = true;
                    break;
                }
                // A bone name absent from the avatar is logged, and the remaining names are still
                // processed.
                if (bExist == false)
                {
                    Debug.LogError("IsAttachAsyncFinish. " + AttachName + " Attach BoneName: " + str + " no find in Avatar.");
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Creates a manager on a new GameObject. The component is fresh, so m_bReadyToUse is false and
    /// ChangeAvatar only queues the key. The animation key set afterwards is the one the rebuild
    /// tries first.
    /// </summary>
    public static AvatarManage CreateAvatarManage(string AvatarKey, string AnimationName)
    {
        AvatarManage NewManage = new GameObject("AvatarManage").AddComponent<AvatarManage>();
        NewManage.ChangeAvatar(AvatarKey);
        NewManage.m_CurrentAnimationKey = AnimationName;
        return NewManage;
    }

    /// <summary>
    /// Works like the other overload but also queues the body names. The caller's dictionary
    /// becomes the queued table itself and is padded in place.
    /// </summary>
    public static AvatarManage CreateAvatarManage(string AvatarKey, Dictionary<ElementCategoryKey, string> BodyKeys, string AnimationName)
    {
        AvatarManage NewManage = new GameObject("AvatarManage").AddComponent<AvatarManage>();
        NewManage.ChangeAvatar(AvatarKey, BodyKeys);
        NewManage.m_CurrentAnimationKey = AnimationName;
        return NewManage;
    }

    /// <summary>
    /// Switches to AvatarKey while keeping the current per-category names, or only records the key
    /// while not ready. Each non-empty name is resolved to an AvatarElement through
    /// BaseDataManager; then the progress baseline is taken and a full rebuild is flagged for
    /// Update.
    /// </summary>
    public void ChangeAvatar(string AvatarKey)
    {
        if (m_bReadyToUse == false)
        {
            m_ReadyToUseAvatarKey = AvatarKey;
            return;
        }

        m_CurrentConfiguration.Clear();
        m_CurrentAvatarKey = AvatarKey;

        for (int i = 0; i < (int)ElementCategoryKey.ECK_MAX; ++i)
        {
            if (!m_CurrentBodysKey.ContainsKey((ElementCategoryKey)(i)))
            {
                m_CurrentBodysKey.Add((ElementCategoryKey)(i), string.Empty);
            }
        }

        foreach (ElementCategoryKey Key in m_CurrentBodysKey.Keys)
        {
            if (m_CurrentBodysKey[Key] != string.Empty)
            {
                m_CurrentConfiguration.Add(Key, BaseDataManager.GetInstance().GetAvatarElement(m_CurrentAvatarKey, m_CurrentBodysKey[Key]));
            }
        }
        // The baseline is taken after the configuration is filled, so GetProgress counts only
        // progress made from this point.
        UpdateAssetbundlesAlreadyDownloaded();
        m_bNewAvatarRequested = true;
    }

    /// <summary>
    /// Maps five equipment item ids to a weapon clip prefix and per-category material names, then
    /// rebuilds the HM01 avatar if any name differs from the current one.
    /// </summary>
    public void ChangeAvatar(ushort Hair, ushort Face, ushort Head, ushort Body, ushort Weapon)
    {
        List<ushort> Ids = new List<ushort>();
        List<string> Names = new List<string>();
        Dictionary<ElementCategoryKey, string> BodyKeys = new Dictionary<ElementCategoryKey, string>();

        // Ids are processed in this order, so when two items yield names for the same category,
        // the later item wins; for example, a Face name replaces a Body one.
        Ids.Add(Body);
        Ids.Add(Hair);
        Ids.Add(Head);
        Ids.Add(Weapon);
        Ids.Add(Face);

        // The prefix defaults to SWORD_ and keeps that value for a missing template or a
        // classification outside 0 to 4.
        m_WeaponName = "SWORD_";
        EntityLibrary.ItemTemplate WeaponTemplate = EntityLibrary.TableManager.GetItemTemplate(Weapon);
        if (WeaponTemplate != null)
        {
            if (WeaponTemplate.Classification == 1 || WeaponTemplate.Classification == 0)
            {
                m_WeaponName = "SWORD_";
            }
            else if (WeaponTemplate.Classification == 2)
            {
                m_WeaponName = "TWIN_BLADE_";
            }
            else if (WeaponTemplate.Classification == 3)
            {
                m_WeaponName = "GUNBOW_";
            }
            else if (WeaponTemplate.Classification == 4)
            {
                m_WeaponName = "STAFF_";
            }
        }


        // Gathers each item's non-empty TextureName and TextureName2; ids with no equipment detail
        // add nothing.
        foreach (ushort Id in Ids)
        {
            EntityLibrary.EquipmentDetail ItemDetail = EntityLibrary.TableManager.GetEquipmentDetail(Id);
            if (ItemDetail != null)
            {
                if (ItemDetail.TextureName != string.Empty)
                {
                    Names.Add(ItemDetail.TextureName);
                }
                if (ItemDetail.TextureName2 != string.Empty)
                {
                    Names.Add(ItemDetail.TextureName2);
                }
            }
        }

        // Each name goes to the first category whose tag it contains, tested in the order FA, BY,
        // HA, then AT01 to AT07. A name with none of these tags is dropped, and a repeated
        // category keeps its last name. For example, HM01_FACE01 contains FA and lands in
        // ECK_FACE.
        foreach (string Name in Names)
        {
            if (Name != string.Empty)
            {
                if (Name.Contains("FA"))
                {
                    if (BodyKeys.ContainsKey(ElementCategoryKey.ECK_FACE))
                    {
                        BodyKeys.Remove(ElementCategoryKey.ECK_FACE);
                    }
                    BodyKeys.Add(ElementCategoryKey.ECK_FACE, Name);
                }
                else if (Name.Contains("BY"))
                {
                    if (BodyKeys.ContainsKey(ElementCategoryKey.ECK_BODY))
                    {
                        BodyKeys.Remove(ElementCategoryKey.ECK_BODY);
                    }
                    BodyKeys.Add(ElementCategoryKey.ECK_BODY, Name);
                }
                else if (Name.Contains("HA"))
                {
                    if (BodyKeys.ContainsKey(ElementCategoryKey.ECK_HAIR))
                    {
                        BodyKeys.Remove(ElementCategoryKey.ECK_HAIR);
                    }
                    BodyKeys.Add(ElementCategoryKey.ECK_HAIR, Name);
                }
                else if (Name.Contains("AT01"))
                {
                    if (BodyKeys.ContainsKey(ElementCategoryKey.ECK_AT01))
                    {
                        BodyKeys.Remove(ElementCategoryKey.ECK_AT01);
                    }
                    BodyKeys.Add(ElementCategoryKey.ECK_AT01, Name);
                }
                else if (Name.Contains("AT02"))
                {
                    if (BodyKeys.ContainsKey(ElementCategoryKey.ECK_AT02))
                    {
                        BodyKeys.Remove(ElementCategoryKey.ECK_AT02);
                    }
                    BodyKeys.Add(ElementCategoryKey.ECK_AT02, Name);
                }
                else if (Name.Contains("AT03"))
                {
                    if (BodyKeys.ContainsKey(ElementCategoryKey.ECK_AT03))
                    {
                        BodyKeys.Remove(ElementCategoryKey.ECK_AT03);
                    }
                    BodyKeys.Add(ElementCategoryKey.ECK_AT03, Name);
                }
                else if (Name.Contains("AT04"))
                {
                    if (BodyKeys.ContainsKey(ElementCategoryKey.ECK_AT04))
                    {
                        BodyKeys.Remove(ElementCategoryKey.ECK_AT04);
                    }
                    BodyKeys.Add(ElementCategoryKey.ECK_AT04, Name);
                }
                else if (Name.Contains("AT05"))
                {
                    if (BodyKeys.ContainsKey(ElementCategoryKey.ECK_AT05))
                    {
                        BodyKeys.Remove(ElementCategoryKey.ECK_AT05);
                    }
                    BodyKeys.Add(ElementCategoryKey.ECK_AT05, Name);
                }
                else if (Name.Contains("AT06"))
                {
                    if (BodyKeys.ContainsKey(ElementCategoryKey.ECK_AT06))
                    {
                        BodyKeys.Remove(ElementCategoryKey.ECK_AT06);
                    }
                    BodyKeys.Add(ElementCategoryKey.ECK_AT06, Name);
                }
                else if (Name.Contains("AT07"))
                {
                    if (BodyKeys.ContainsKey(ElementCategoryKey.ECK_AT07))
                    {
                        BodyKeys.Remove(ElementCategoryKey.ECK_AT07);
                    }
                    BodyKeys.Add(ElementCategoryKey.ECK_AT07, Name);
                }
            }
        }

        // Any category in BodyKeys whose name is new or differs from the current one forces a
        // rebuild. Categories absent from BodyKeys are not compared, so unequipping an item alone
        // does not trigger one.
        bool bChange = false;
        for (int i = 0; i < (int)ElementCategoryKey.ECK_MAX; ++i)
        {
            if (m_CurrentBodysKey.ContainsKey((ElementCategoryKey)(i)) == false
                && BodyKeys.ContainsKey((ElementCategoryKey)(i)))
            {
                bChange = true;
            }
            else if (BodyKeys.ContainsKey((ElementCategoryKey)(i)) && BodyKeys[(ElementCategoryKey)(i)] != m_CurrentBodysKey[(ElementCategoryKey)(i)])
            {
                bChange = true;
            }
        }
        if (bChange == true)
        {
            // The two-argument overload requires every name to contain the avatar key, so only
            // names containing HM01 are accepted; otherwise the whole set is dropped and the
            // current names are kept.
            ChangeAvatar("HM01", BodyKeys);
        }
    }

    /// <summary>
    /// Uses the same mapping as the ushort overload, reading the five ids from the entity.
    /// </summary>
    public void ChangeAvatar(EntityLibrary.BattleEntity AvatarEntity)
    {
        List<ushort> Ids = new List<ushort>();
        List<string> Names = new List<string>();
        Dictionary<ElementCategoryKey, string> BodyKeys = new Dictionary<ElementCategoryKey, string>();

        Ids.Add(AvatarEntity.Body);
        Ids.Add(AvatarEntity.Hair);
        Ids.Add(AvatarEntity.Head);
        Ids.Add(AvatarEntity.Weapon);
        Ids.Add(AvatarEntity.Face);

        // Unlike the ushort overload, the prefix is not reset first and classification 0 has no
        // branch, so a missing template or an unmatched classification keeps the previous prefix.
        EntityLibrary.ItemTemplate WeaponTemplate = EntityLibrary.TableManager.GetItemTemplate(AvatarEntity.Weapon);
        if (WeaponTemplate != null)
        {
            if (WeaponTemplate.Classification == 1)
            {
                m_WeaponName = "SWORD_";
            }
            else if (WeaponTemplate.Classification == 2)
            {
                m_WeaponName = "TWIN_BLADE_";
            }
            else if (WeaponTemplate.Classification == 3)
            {
                m_WeaponName = "GUNBOW_";
            }
            else if (WeaponTemplate.Classification == 4)
            {
                m_WeaponName = "STAFF_";
            }
        }
        

        foreach (ushort Id in Ids)
        {
            EntityLibrary.EquipmentDetail ItemDetail = EntityLibrary.TableManager.GetEquipmentDetail(Id);
            if (ItemDetail != null)
            {
                if (ItemDetail.TextureName != string.Empty)
                {
                    Names.Add(ItemDetail.TextureName);
                }
                if (ItemDetail.TextureName2 != string.Empty)
                {
                    Names.Add(ItemDetail.TextureName2);
                }
            }
        }

        foreach (string Name in Names)
        {
            if (Name != string.Empty)
            {
                if (Name.Contains("FA"))
                {
                    if (BodyKeys.ContainsKey(ElementCategoryKey.ECK_FACE))
                    {
                        BodyKeys.Remove(ElementCategoryKey.ECK_FACE);
                    }
                    BodyKeys.Add(ElementCategoryKey.ECK_FACE, Name);
                }
                else if (Name.Contains("BY"))
                {
                    if (BodyKeys.ContainsKey(ElementCategoryKey.ECK_BODY))
                    {
                        BodyKeys.Remove(ElementCategoryKey.ECK_BODY);
                    }
                    BodyKeys.Add(ElementCategoryKey.ECK_BODY, Name);
                }
                else if (Name.Contains("HA"))
                {
                    if (BodyKeys.ContainsKey(ElementCategoryKey.ECK_HAIR))
                    {
                        BodyKeys.Remove(ElementCategoryKey.ECK_HAIR);
                    }
                    BodyKeys.Add(ElementCategoryKey.ECK_HAIR, Name);
                }
                else if (Name.Contains("AT01"))
                {
                    if (BodyKeys.ContainsKey(ElementCategoryKey.ECK_AT01))
                    {
                        BodyKeys.Remove(ElementCategoryKey.ECK_AT01);
                    }
                    BodyKeys.Add(ElementCategoryKey.ECK_AT01, Name);
                }
                else if (Name.Contains("AT02"))
                {
                    if (BodyKeys.ContainsKey(ElementCategoryKey.ECK_AT02))
                    {
                        BodyKeys.Remove(ElementCategoryKey.ECK_AT02);
                    }
                    BodyKeys.Add(ElementCategoryKey.ECK_AT02, Name);
                }
                else if (Name.Contains("AT03"))
                {
                    if (BodyKeys.ContainsKey(ElementCategoryKey.ECK_AT03))
                    {
                        BodyKeys.Remove(ElementCategoryKey.ECK_AT03);
                    }
                    BodyKeys.Add(ElementCategoryKey.ECK_AT03, Name);
                }
                else if (Name.Contains("AT04"))
                {
                    if (BodyKeys.ContainsKey(ElementCategoryKey.ECK_AT04))
                    {
                        BodyKeys.Remove(ElementCategoryKey.ECK_AT04);
                    }
                    BodyKeys.Add(ElementCategoryKey.ECK_AT04, Name);
                }
                else if (Name.Contains("AT05"))
                {
                    if (BodyKeys.ContainsKey(ElementCategoryKey.ECK_AT05))
                    {
                        BodyKeys.Remove(ElementCategoryKey.ECK_AT05);
                    }
                    BodyKeys.Add(ElementCategoryKey.ECK_AT05, Name);
                }
                else if (Name.Contains("AT06"))
                {
                    if (BodyKeys.ContainsKey(ElementCategoryKey.ECK_AT06))
                    {
                        BodyKeys.Remove(ElementCategoryKey.ECK_AT06);
                    }
                    BodyKeys.Add(ElementCategoryKey.ECK_AT06, Name);
                }
                else if (Name.Contains("AT07"))
                {
                    if (BodyKeys.ContainsKey(ElementCategoryKey.ECK_AT07))
                    {
                        BodyKeys.Remove(ElementCategoryKey.ECK_AT07);
                    }
                    BodyKeys.Add(ElementCategoryKey.ECK_AT07, Name);
                }
            }
        }

        bool bChange = false;
        for (int i = 0; i < (int)ElementCategoryKey.ECK_MAX; ++i)
        {
            if (m_CurrentBodysKey.ContainsKey((ElementCategoryKey)(i)) == false
                && BodyKeys.ContainsKey((ElementCategoryKey)(i)))
            {
                bChange = true;
            }
            else if (BodyKeys.ContainsKey((ElementCategoryKey)(i)) && BodyKeys[(ElementCategoryKey)(i)] != m_CurrentBodysKey[(ElementCategoryKey)(i)])
            {
                bChange = true;
            }
        }
        if (bChange == true)
        {
            ChangeAvatar("HM01", BodyKeys);
        }
    }

    /// <summary>
    /// Switches to AvatarKey with the given per-category names. When not ready, the caller's
    /// dictionary replaces the queued table and is padded in place. When ready, the names are
    /// validated, adopted, padded and resolved to elements; then the baseline is taken and a full
    /// rebuild is flagged.
    /// </summary>
    public void ChangeAvatar(string AvatarKey, Dictionary<ElementCategoryKey, string> BodyKeys)
    {
        if (m_bReadyToUse == false)
        {
            m_ReadyToUseAvatarKey = AvatarKey;
            m_ReadyToUseBodysKey.Clear();
            m_ReadyToUseBodysKey = BodyKeys;
            for (int i = 0; i < (int)ElementCategoryKey.ECK_MAX; ++i)
            {
                if (!m_ReadyToUseBodysKey.ContainsKey((ElementCategoryKey)(i)))
                {
                    m_ReadyToUseBodysKey.Add((ElementCategoryKey)(i), string.Empty);
                }
            }
            return;
        }
        // Every non-empty name must contain AvatarKey. On the first mismatch BodyKeys, the
        // caller's own dictionary, is emptied, so the current names below are kept while the
        // avatar key still changes.
        foreach (string str in BodyKeys.Values)
        {
            if (str != string.Empty)
            {
                if (str.Contains(AvatarKey) == false)
                {
                    Debug.LogError("ChangeAvatar. BodyKeys name fail. " + AvatarKey + " no find.");
                    BodyKeys.Clear();
                    break;
                }
            }
        }
        if (BodyKeys.Count > 0)
        {
            // The caller's dictionary is adopted by reference as the new current table.
            m_CurrentBodysKey.Clear();
            m_CurrentBodysKey = BodyKeys; 
        }

        for (int i = 0; i < (int)ElementCategoryKey.ECK_MAX; ++i)
        {
            if (!m_CurrentBodysKey.ContainsKey((ElementCategoryKey)(i)))
            {
                m_CurrentBodysKey.Add((ElementCategoryKey)(i), string.Empty);
            }
        }

        m_CurrentConfiguration.Clear();
        m_CurrentAvatarKey = AvatarKey;

        foreach (ElementCategoryKey Key in m_CurrentBodysKey.Keys)
        {
            if (m_CurrentBodysKey[Key] != string.Empty)
            {
                m_CurrentConfiguration.Add(Key, BaseDataManager.GetInstance().GetAvatarElement(m_CurrentAvatarKey, m_CurrentBodysKey[Key]));
            }
        }
        UpdateAssetbundlesAlreadyDownloaded();
        m_bNewAvatarRequested = true;
    }
    // "HM01_FACE01"
    public void ChangeElement(string MaterialName)
    {
        // MaterialName is expected as an avatar key and an element tag joined by an underscore.
        // names[1] is read without a length check, so a name with no underscore throws.
        if (m_bReadyToUse == false)
        {
            // While not ready, the avatar key from the name and the name itself are queued in the
            // slot chosen by the tag after the underscore. The queued table is read by indexer
            // here, so it must already hold every slot.
            string[] names = MaterialName.Split('_');
            m_ReadyToUseAvatarKey = names[0];
            if (names[1].Contains("FA") && m_ReadyToUseBodysKey[ElementCategoryKey.ECK_FACE] != MaterialName)
            {
                m_ReadyToUseBodysKey[ElementCategoryKey.ECK_FACE] = MaterialName;
            }
            else if (names[1].Contains("BY") && m_ReadyToUseBodysKey[ElementCategoryKey.ECK_BODY] != MaterialName)
            {
                m_ReadyToUseBodysKey[ElementCategoryKey.ECK_BODY] = MaterialName;
            }
            else if (names[1].Contains("HA") && m_ReadyToUseBodysKey[ElementCategoryKey.ECK_HAIR] != MaterialName)
            {
                m_ReadyToUseBodysKey[ElementCategoryKey.ECK_HAIR] = MaterialName;
            }
            else if (names[1].Contains("AT01") && m_ReadyToUseBodysKey[ElementCategoryKey.ECK_AT01] != MaterialName)
            {
                // Choosing AT01 also empties the AT02 slot.
                m_ReadyToUseBodysKey[ElementCategoryKey.ECK_AT01] = MaterialName;
                m_ReadyToUseBodysKey[ElementCategoryKey.ECK_AT02] = string.Empty;
            }
            else if (names[1].Contains("AT02") && m_ReadyToUseBodysKey[ElementCategoryKey.ECK_AT02] != MaterialName)
            {
                m_ReadyToUseBodysKey[ElementCategoryKey.ECK_AT02] = MaterialName;
            }
            else if (names[1].Contains("AT03") && m_ReadyToUseBodysKey[ElementCategoryKey.ECK_AT03] != MaterialName)
            {
                m_ReadyToUseBodysKey[ElementCategoryKey.ECK_AT03] = MaterialName;
            }
            else if (names[1].Contains("AT04") && m_ReadyToUseBodysKey[ElementCategoryKey.ECK_AT04] != MaterialName)
            {
                m_ReadyToUseBodysKey[ElementCategoryKey.ECK_AT04] = MaterialName;
            }
            else if (names[1].Contains("AT05") && m_ReadyToUseBodysKey[ElementCategoryKey.ECK_AT05] != MaterialName)
            {
                m_ReadyToUseBodysKey[ElementCategoryKey.ECK_AT05] = MaterialName;
            }
            else if (names[1].Contains("AT06") && m_ReadyToUseBodysKey[ElementCategoryKey.ECK_AT06] != MaterialName)
            {
                m_ReadyToUseBodysKey[ElementCategoryKey.ECK_AT06] = MaterialName;
            }
            else if (names[1].Contains("AT07") && m_ReadyToUseBodysKey[ElementCategoryKey.ECK_AT07] != MaterialName)
            {
                m_ReadyToUseBodysKey[ElementCategoryKey.ECK_AT07] = MaterialName;
            }
            return;
        }
        // 변경하려는 Material의 Avatar가 동일하지 않다면
        if (!MaterialName.Contains(m_CurrentAvatarKey) || m_CurrentAvatarKey == string.Empty)
        {
            string[] names = MaterialName.Split('_');
            m_CurrentAvatarKey = names[0];

            m_CurrentBodysKey[ElementCategoryKey.ECK_FACE] = string.Empty;
            m_CurrentBodysKey[ElementCategoryKey.ECK_BODY] = string.Empty;
            m_CurrentBodysKey[ElementCategoryKey.ECK_HAIR] = string.Empty;
            m_CurrentBodysKey[ElementCategoryKey.ECK_AT01] = string.Empty;
            m_CurrentBodysKey[ElementCategoryKey.ECK_AT02] = string.Empty;
            m_CurrentBodysKey[ElementCategoryKey.ECK_AT03] = string.Empty;
            m_CurrentBodysKey[ElementCategoryKey.ECK_AT04] = string.Empty;
            m_CurrentBodysKey[ElementCategoryKey.ECK_AT05] = string.Empty;
            m_CurrentBodysKey[ElementCategoryKey.ECK_AT06] = string.Empty;
            m_CurrentBodysKey[ElementCategoryKey.ECK_AT07] = string.Empty;
            // The slots were just emptied, so the inequality checks always pass here. Only a name
            // with none of the tags reaches the log below, and ChangeAvatar still runs after it.
            if (names[1].Contains("FA") && m_CurrentBodysKey[ElementCategoryKey.ECK_FACE] != MaterialName)
            {
                m_CurrentBodysKey[ElementCategoryKey.ECK_FACE] = MaterialName;
            }
            else if (names[1].Contains("BY") && m_CurrentBodysKey[ElementCategoryKey.ECK_BODY] != MaterialName)
            {
                m_CurrentBodysKey[ElementCategoryKey.ECK_BODY] = MaterialName;
            }
            else if (names[1].Contains("HA") && m_CurrentBodysKey[ElementCategoryKey.ECK_HAIR] != MaterialName)
            {
                m_CurrentBodysKey[ElementCategoryKey.ECK_HAIR] = MaterialName;
            }
            else if (names[1].Contains("AT01") && m_CurrentBodysKey[ElementCategoryKey.ECK_AT01] != MaterialName)
            {
                m_CurrentBodysKey[ElementCategoryKey.ECK_AT01] = MaterialName;
            }
            else if (names[1].Contains("AT02") && m_CurrentBodysKey[ElementCategoryKey.ECK_AT02] != MaterialName)
            {
                m_CurrentBodysKey[ElementCategoryKey.ECK_AT02] = MaterialName;
            }
            else if (names[1].Contains("AT03") && m_CurrentBodysKey[ElementCategoryKey.ECK_AT03] != MaterialName)
            {
                m_CurrentBodysKey[ElementCategoryKey.ECK_AT03] = MaterialName;
            }
            else if (names[1].Contains("AT04") && m_CurrentBodysKey[ElementCategoryKey.ECK_AT04] != MaterialName)
            {
                m_CurrentBodysKey[ElementCategoryKey.ECK_AT04] = MaterialName;
            }
            else if (names[1].Contains("AT05") && m_CurrentBodysKey[ElementCategoryKey.ECK_AT05] != MaterialName)
            {
                m_CurrentBodysKey[ElementCategoryKey.ECK_AT05] = MaterialName;
            }
            else if (names[1].Contains("AT06") && m_CurrentBodysKey[ElementCategoryKey.ECK_AT06] != MaterialName)
            {
                m_CurrentBodysKey[ElementCategoryKey.ECK_AT06] = MaterialName;
            }
            else if (names[1].Contains("AT07") && m_CurrentBodysKey[ElementCategoryKey.ECK_AT07] != MaterialName)
            {
                m_CurrentBodysKey[ElementCategoryKey.ECK_AT07] = MaterialName;
            }
            else
            {
                Debug.LogError("ChangeElement. Material Name fail. " + MaterialName + " no find.");
            }
            ChangeAvatar(m_CurrentAvatarKey);
            return;
        }

        // Element Name 검사
        ElementCategoryKey ChangeKey = ElementCategoryKey.ECK_MAX;
        // ChangeKey is the slot to update; ChangeKey2 stays ECK_MAX unless AT01 also drives AT02.
        ElementCategoryKey ChangeKey2 = ElementCategoryKey.ECK_MAX;
        // Here the tags are matched against the whole name, avatar prefix included. A name already
        // stored in its slot fails its own test and, unless it also contains a later tag, ends at
        // the error branch.
        if (MaterialName.Contains("FA") && m_CurrentBodysKey[ElementCategoryKey.ECK_FACE] != MaterialName)
        {
            m_CurrentBodysKey[ElementCategoryKey.ECK_FACE] = MaterialName;
            ChangeKey = ElementCategoryKey.ECK_FACE;
        }
        else if (MaterialName.Contains("BY") && m_CurrentBodysKey[ElementCategoryKey.ECK_BODY] != MaterialName)
        {
            m_CurrentBodysKey[ElementCategoryKey.ECK_BODY] = MaterialName;
            ChangeKey = ElementCategoryKey.ECK_BODY;
        }
        else if (MaterialName.Contains("HA") && m_CurrentBodysKey[ElementCategoryKey.ECK_HAIR] != MaterialName)
        {
            m_CurrentBodysKey[ElementCategoryKey.ECK_HAIR] = MaterialName;
            ChangeKey = ElementCategoryKey.ECK_HAIR;
        }
        else if (MaterialName.Contains("AT01") && m_CurrentBodysKey[ElementCategoryKey.ECK_AT01] != MaterialName)
        {
            // AT01 empties the AT02 name, and the element found below is stored for both slots.
            m_CurrentBodysKey[ElementCategoryKey.ECK_AT01] = MaterialName;
            m_CurrentBodysKey[ElementCategoryKey.ECK_AT02] = string.Empty;
            ChangeKey = ElementCategoryKey.ECK_AT01;
            ChangeKey2 = ElementCategoryKey.ECK_AT02;
        }
        else if (MaterialName.Contains("AT02") && m_CurrentBodysKey[ElementCategoryKey.ECK_AT02] != MaterialName)
        {
            m_CurrentBodysKey[ElementCategoryKey.ECK_AT02] = MaterialName;
            ChangeKey = ElementCategoryKey.ECK_AT02;
        }
        else if (MaterialName.Contains("AT03") && m_CurrentBodysKey[ElementCategoryKey.ECK_AT03] != MaterialName)
        {
            m_CurrentBodysKey[ElementCategoryKey.ECK_AT03] = MaterialName;
            ChangeKey = ElementCategoryKey.ECK_AT03;
        }
        else if (MaterialName.Contains("AT04") && m_CurrentBodysKey[ElementCategoryKey.ECK_AT04] != MaterialName)
        {
            m_CurrentBodysKey[ElementCategoryKey.ECK_AT04] = MaterialName;
            ChangeKey = ElementCategoryKey.ECK_AT04;
        }
        else if (MaterialName.Contains("AT05") && m_CurrentBodysKey[ElementCategoryKey.ECK_AT05] != MaterialName)
        {
            m_CurrentBodysKey[ElementCategoryKey.ECK_AT05] = MaterialName;
            ChangeKey = ElementCategoryKey.ECK_AT05;
        }
        else if (MaterialName.Contains("AT06") && m_CurrentBodysKey[ElementCategoryKey.ECK_AT06] != MaterialName)
        {
            m_CurrentBodysKey[ElementCategoryKey.ECK_AT06] = MaterialName;
            ChangeKey = ElementCategoryKey.ECK_AT06;
        }
        else if (MaterialName.Contains("AT07") && m_CurrentBodysKey[ElementCategoryKey.ECK_AT07] != MaterialName)
        {
            m_CurrentBodysKey[ElementCategoryKey.ECK_AT07] = MaterialName;
            ChangeKey = ElementCategoryKey.ECK_AT07;
        }
        else
        {
            Debug.LogError("ChangeElement. Material Name fail. " + MaterialName + " no find.");
            return;
        }

        // Element Name이 CurrentConfiguration에 존재하는데 새로운 Element Name과 동일할 경우
        if (m_CurrentConfiguration.ContainsKey(ChangeKey) && m_CurrentConfiguration[ChangeKey].m_strTextureName.Contains(MaterialName))
        {
            Debug.Log("ChangeElement. MaterialName:"+MaterialName+"Fail. CurrentConfiguration MaterialName:"+m_CurrentConfiguration[ChangeKey].m_strTextureName);
            return;
        }

        // Candidates come from BaseDataManager's per-avatar, per-category list, and the first
        // whose texture name contains the new name is used. Slots from ECK_AT01 on raise only the
        // attach flag, so no mesh re-combine happens; other slots raise the element flag. If
        // nothing matches, the slot name stays updated while the configuration and flags are
        // unchanged.
        IList<AvatarElement> Elements = BaseDataManager.GetInstance().m_SortedElements[m_CurrentAvatarKey][ChangeKey];
        foreach (AvatarElement Element in Elements)
        {
            if (Element.m_strTextureName.Contains(m_CurrentBodysKey[ChangeKey]))
            {
                if ((int)ChangeKey >= (int)ElementCategoryKey.ECK_AT01)
                {
                    m_bChangeElementForAttach = true;
                }
                else
                {
                    m_bChangeElement = true;
                }
                m_CurrentConfiguration[ChangeKey] = Element;
                if (ChangeKey == ElementCategoryKey.ECK_AT01)
                {
                    m_CurrentConfiguration[ChangeKey2] = Element;
                }
                // Only the progress baseline is refreshed here; Update picks up the pending flag
                // and waits for the load.
                UpdateAssetbundlesAlreadyDownloaded();
                return;
            }
        }
    }

    /// <summary>
    /// Instantiates the base bundle's main asset with a reset transform and a BoxCollider, then
    /// combines the configured elements into it.
    /// </summary>
    private GameObject Generate()
    {
        GameObject go = (GameObject)Instantiate(GetCurrentAvatarBase().assetBundle.mainAsset);
        go.name = m_CurrentAvatarKey;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = new Quaternion();
        go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        go.AddComponent<BoxCollider>();

        return Generate(go);
    }

    // 최종적인 Avatar 생성
    private GameObject Generate(GameObject root)
    {
        // Wall-clock start time for the timing log below.
        float fStartTime = Time.realtimeSinceStartup;

        Transform[] BasicBones = root.GetComponentsInChildren<Transform>();

        List<CombineInstance> CombineInstances = new List<CombineInstance>();
        List<Material> Materials = new List<Material>();
        List<Transform> ReferenceBones = new List<Transform>();
        // Elements with AT in their bundle name are not combined; they raise the attach flag so
        // IsAttachAsyncFinish places them on bones. All other elements are merged into the root's
        // renderer.
        foreach (AvatarElement Element in m_CurrentConfiguration.Values)
        {
            if (Element.m_strAssetBundleName.Contains("AT"))
            {
                m_bChangeElementForAttach = true;
            }
            else
            {
                // Only submesh 0 of each element's mesh is combined, while all of its materials
                // are appended.
                SkinnedMeshRenderer Mesh = Element.GetSkinnedMeshRenderer();
                Materials.AddRange(Mesh.materials);
                CombineInstance ci = new CombineInstance();
                ci.mesh = Mesh.sharedMesh;
                ci.subMeshIndex = 0;
                CombineInstances.Add(ci);

                // Bones are resolved by name against the root's hierarchy in the element's own
                // order; a name with no match adds nothing.
                string[] Names = Element.GetBoneNames();
                foreach (string str in Names)
                {
                    foreach (Transform transform in BasicBones)
                    {
                        if (transform.name != str)
                        {
                            continue;
                        }
                        ReferenceBones.Add(transform);
                        break;
                    }
                }
                // The element's source object is destroyed once its mesh, materials and bones have
                // been taken.
                Destroy(Mesh.gameObject);
            }
        }

        // A new Mesh is created on each rebuild. mergeSubMeshes false keeps one submesh per
        // element in the order materials were appended, and useMatrices false combines the
        // vertices without applying any transform.
        SkinnedMeshRenderer skinnedMeshRenderer = root.GetComponent<SkinnedMeshRenderer>();
        skinnedMeshRenderer.sharedMesh = new Mesh();
        skinnedMeshRenderer.sharedMesh.CombineMeshes(CombineInstances.ToArray(), false, false);
        skinnedMeshRenderer.bones = ReferenceBones.ToArray();
        skinnedMeshRenderer.materials = Materials.ToArray();
        Debug.Log("Generating Avatar took: " + (Time.realtimeSinceStartup - fStartTime) * 1000f + " ms");

        // An AvatarEvent component is added on every call, including re-combines into an existing
        // root.
        root.AddComponent<AvatarEvent>();

        return root;
    }

    public GameObject GetAvatarGameObject()
    {
        return m_AvatarGameObject;
    }

    /// <summary>
    /// Returns the object placed on bones for an attachment slot, or logs and returns null if that
    /// slot has none.
    /// </summary>
    public GameObject GetATGameObject(ElementCategoryKey eKey)
    {
        if (m_AttachGameObject.ContainsKey(eKey))
        {
            return m_AttachGameObject[eKey];
        }
        Debug.LogError("GetATGameObject. Element Category Key fail. " + eKey.ToString() + " no AT key.");
        return null;
    }

    /// <summary>
    /// The key is stored first, so a call made before the avatar exists sets the clip the next
    /// rebuild tries to play.
    /// </summary>
    public void PlayAnimation(string AnimationKey, bool bLoop)
    {
        m_CurrentAnimationKey = AnimationKey;
        if (m_AvatarGameObject == null)
        {
            return;
        }

        // A key that already names a weapon class is used as is; others get the current prefix.
        // With prefix STAFF_, RUN plays STAFF_RUN, while SWORD_IDLE01 is played unchanged. An
        // empty prefix makes the first test true for every key.
        if (AnimationKey.Contains(m_WeaponName) ||
           AnimationKey.Contains("STAFF") ||
           AnimationKey.Contains("SWORD") ||
           AnimationKey.Contains("GUNBOW") ||
           AnimationKey.Contains("TWIN"))
        {
            if (m_AvatarGameObject.animation[AnimationKey] == null)
            {
                Debug.LogError("PlayAnimation: " + AnimationKey + " null");
                return;
            }
            // Idle, run and alert clips go on layer 1 and other clips on layer 2. In the legacy
            // Animation system the higher layer takes precedence, so actions play over the looping
            // base motion.
            if (AnimationKey.Contains("IDLE") || AnimationKey.Contains("RUN") || AnimationKey.Contains("ALERT"))
            {
                m_AvatarGameObject.animation[AnimationKey].layer = 1;
            }
            else
            {
                m_AvatarGameObject.animation[AnimationKey].layer = 2;
            }

            // Without bLoop the wrap mode is left as it is, so a clip set to loop earlier keeps
            // looping.
            if (bLoop)
            {
                m_AvatarGameObject.animation[AnimationKey].wrapMode = WrapMode.Loop;
            }

            m_AvatarGameObject.animation.CrossFade(AnimationKey, m_fFadeLength);
            m_AvatarGameObject.animation[AnimationKey].weight = 1.0f;
        }
        else
        {
            if (m_AvatarGameObject.animation[m_WeaponName + AnimationKey] == null)
            {
                Debug.LogError("PlayAnimation: " + m_WeaponName + AnimationKey + " null");
                return;
            }
            if (AnimationKey.Contains("IDLE") || AnimationKey.Contains("RUN") || AnimationKey.Contains("ALERT"))
            {
                m_AvatarGameObject.animation[m_WeaponName + AnimationKey].layer = 1;
            }
            else
            {
                m_AvatarGameObject.animation[m_WeaponName + AnimationKey].layer = 2;
            }

            if (bLoop)
            {
                m_AvatarGameObject.animation[m_WeaponName + AnimationKey].wrapMode = WrapMode.Loop;
            }

            m_AvatarGameObject.animation.CrossFade(m_WeaponName + AnimationKey, m_fFadeLength);
            m_AvatarGameObject.animation[m_WeaponName + AnimationKey].weight = 1.0f;
        }
    }

    /// <summary>
    /// Adds the base bundle's current progress and each element's progress, each from 0 to 1, into
    /// the baseline.
    /// </summary>
    private void UpdateAssetbundlesAlreadyDownloaded()
    {
        m_AssetbundlesAlreadyDownloaded = GetCurrentAvatarBase().progress;
        foreach (AvatarElement Element in m_CurrentConfiguration.Values)
        {
            m_AssetbundlesAlreadyDownloaded += Element.WWW.progress;
        }
    }

    /// <summary>
    /// Reports progress made since the baseline, divided by the element count minus the baseline.
    /// For example, with two elements and a baseline of 0.5 the divisor is 1.5; if the sums now
    /// total 1.25, the result is (1.25 - 0.5) / 1.5 = 0.5. The result is not clamped.
    /// </summary>
    public float GetProgress()
    {
        float fDesiredValue = m_CurrentConfiguration.Count - m_AssetbundlesAlreadyDownloaded;
        // When the count exactly equals the baseline the divisor would be zero, so 1 is returned
        // instead.
        if (fDesiredValue == 0.0f)
            return 1.0f;
        float fNowValue = 0.0f;
        fNowValue = GetCurrentAvatarBase().progress;

        foreach (AvatarElement Element in m_CurrentConfiguration.Values)
        {
            fNowValue += Element.WWW.progress;
        }

        return (fNowValue - m_AssetbundlesAlreadyDownloaded) / fDesiredValue;
    }
}
