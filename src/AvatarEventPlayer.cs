/*
 * Plays a timed sequence of animations, effects and sounds for a caster avatar and its targets. It
 * has six reusable event slots: three for the caster and three for hits. Trigger arms all slots.
 * Each frame, Update counts every slot down and fires it on the caster, or on every registered
 * target for hit slots. A cooldown starts once every slot has fired and blocks the next Trigger
 * until it runs out. Slot contents come from a "$"-separated VER1 string that GenerateString
 * writes and ParseString reads back, or from a table lookup by event name.
 */
using UnityEngine;
using System.Collections.Generic;
using Audio;
using FX;

//------------------------------------------------------------------------------

// 每段Event的播放方式。
// o一共两个AnimationEvent，
//  1.一个慢一个快
//  2.一个在10%，一个在100%
// o三个参加的FXItem，决定Posiition的系数为10%，50%，100%。
//  1.10-50-100%, 50-100%，100%

//------------------------------------------------------------------------------
// 如何添加一个Action Event
// 1. 在EntityLibrary里添加一个 或 几个 新的 AvatarEvent
// 2. 在AvatarEvents里添加定义， 定义由AnimationName, FXName, DelayTime组成。
//------------------------------------------------------------------------------

public class AvatarEventPlayer :MonoBehaviour
{
    /// <summary>
    /// Slots 0..2 hold caster events and slots 3..5 hold hit events; the parser depends on this
    /// layout.
    /// </summary>
    const int CASTER_EVENT_SIZE     = 3;
    const int HIT_EVENT_SIZE        = 3;

    /// <summary>
    /// Length of the lock after the last event fires, in seconds.
    /// </summary>
    const float FinishPlayTimeDelay = 0.4f;
    /// <summary>
    /// Starts at 0; Trigger sets it to 0.4, and it only counts down on frames when no slot is
    /// playing.
    /// </summary>
    float m_FinishPlayTimeDelay = 0.0f;

    public static bool UseAssetBundle = false;
    /// <summary>
    /// One slot in the sequence; its content fields are filled by the parser or by the editor and
    /// reused for each trigger.
    /// </summary>
    public class Event
    {
        public AvatarEventPlayer EventPlayer { get; set; }

        public string AnimationName = string.Empty;
        public string FXName        = string.Empty;
        public string SoundName     = string.Empty;

        public bool IsHitEvent      = false;

        public float TriggerTime    = 0;
        /// <summary>
        /// Counts down from TriggerTime once triggered; the slot fires on the first frame it goes
        /// below zero.
        /// </summary>
        public float Timer          = 0;

        bool m_Playing              = false;
        public bool Playing { get { return m_Playing; } }

        GameObject FXPrefab         = null;
        GameObject SoundPrefab      = null;

        /// <summary>
        /// Prefabs are looked up again on every trigger, so renaming FXName or SoundName takes
        /// effect the next time.
        /// </summary>
        public void Trigger()
        {
            Timer       = TriggerTime;
            m_Playing   = true;

            // An empty name clears any prefab left from an earlier trigger.
            if (FXName != string.Empty)
                FXPrefab = EventPlayer.GetFX(FXName);
            else
                FXPrefab = null;

            if (SoundName != string.Empty)
                SoundPrefab = EventPlayer.GetSound(SoundName);
            else
                SoundPrefab = null;
        }

        /// <summary>
        /// For example, with no ECK_AT01 body key the result is "HIT"; with a key missing from the
        /// item table the classification is NONE and the result is "NONE_HIT".
        /// </summary>
        string GetHitAnimation( AvatarManage Avatar)
        {
            if( Avatar.GetBodyKey(ElementCategoryKey.ECK_AT01) == string.Empty )
                return "HIT";

            return AvatarEventPlayer.GetItemClassificationByMaterialName( Avatar.GetBodyKey(ElementCategoryKey.ECK_AT01) ).ToString() + "_HIT";            
        }

        /// <summary>
        /// Only parts that are set run: the animation if it is named, and the FX and sound if a
        /// prefab was found.
        /// </summary>
        void ExecuteEvent( AvatarManage Avatar, GameObject Object)
        {
            if (AnimationName != string.Empty)
            {
                // Hit slots ignore the stored animation name and use the weapon-based hit
                // animation of the avatar being hit.
                if (IsHitEvent)
                {
                    Avatar.PlayAnimation(GetHitAnimation(Avatar), false);
                }
                else 
                {
                    Avatar.PlayAnimation(AnimationName, false);
                }
            }

            if (FXPrefab != null)
            {
                FXEnvironmentSensor Sensor       = new FXEnvironmentSensor();
                Sensor.SourceGameObject          = Object;
                Sensor.FxPrefab                  = FXPrefab;
                FXManager.GetInstance().PlayFX(Sensor, string.Empty );
            }

            if (SoundPrefab != null)
            {
                Audio.AudioEnvironmentSensor Sensor     = new Audio.AudioEnvironmentSensor();
                Sensor.SourceGameObject          = Object;
                Sensor.SoundPrefab               = SoundPrefab;
                // An empty file name is passed because the sensor already carries the prefab, so
                // AudioJob does not look it up.
                Audio.AudioManager.GetInstance().PlayAudio(Sensor, string.Empty);
            }
        }

        /// <summary>
        /// Timer &lt; 0 with DeltaTime &gt; 0 means a slot with TriggerTime 0 fires on its first
        /// update; for example, TriggerTime 0.3 at 0.1 per frame fires on the fourth frame.
        /// </summary>
        public void Update(float DeltaTime)
        {
            if( m_Playing )
                Timer -= DeltaTime;

            if (Timer < 0 && m_Playing)
            {
                m_Playing = false;
                if (IsHitEvent)
                {
                    // Targets and their game objects are paired by index; UpdateTargetGameObject
                    // keeps the two lists the same length.
                    for (int Index = 0; Index < EventPlayer.m_TargetAvatarList.Count; Index++)
                    {
                        ExecuteEvent( EventPlayer.m_TargetAvatarList[Index], EventPlayer.m_TargetGameObject[Index]);
                    }
                }
                else
                {
                    ExecuteEvent( EventPlayer.CasterAvatar, EventPlayer.CasterGameObject );
                }

                // Resets the timer so a slot that has fired is left with Playing false and Timer 0
                // until the next Trigger.
                Timer = 0;
            }
        }
    }

    List<AvatarManage> m_TargetAvatarList   = new List<AvatarManage>();
    List<GameObject> m_TargetGameObject     = new List<GameObject>();

    List<Event> m_EventList                 = new List<Event>();

    /// <summary>
    /// Builds the fixed slot list: three caster slots, then three hit slots, each linked back to
    /// this player.
    /// </summary>
    public AvatarEventPlayer()
    {
        for (int Index = 0; Index < CASTER_EVENT_SIZE; Index++)
        {
            Event NewEvent = new Event();
            NewEvent.EventPlayer = this;
            m_EventList.Add(NewEvent);
        }

        for (int Index = 0; Index < HIT_EVENT_SIZE; Index++)
        {
            Event NewEvent = new Event();
            NewEvent.EventPlayer = this;
            NewEvent.IsHitEvent = true;
            m_EventList.Add(NewEvent);
        }
    }


    /// <summary>
    /// Built once, on first use, from the item template table; an icon name maps to its template,
    /// and a later template with the same icon replaces an earlier one.
    /// </summary>
    static Dictionary<string, EntityLibrary.ItemTemplate> s_MaterialToItemTemplateMap = null;
    public static EItemmClassification GetItemClassificationByMaterialName(string MaterialName)
    {
        if( null == s_MaterialToItemTemplateMap )
        {
            s_MaterialToItemTemplateMap = new Dictionary<string, EntityLibrary.ItemTemplate>();
            foreach (EntityLibrary.ItemTemplate _Info in EntityLibrary.TableManager.GetItemTemplateTable().m_Container.Values)
            {
                if( _Info.Icon != string.Empty )
                    s_MaterialToItemTemplateMap[_Info.Icon] = _Info;
            }
        }

        EntityLibrary.ItemTemplate _ItemInfo = null;
        if( s_MaterialToItemTemplateMap.TryGetValue( MaterialName, out _ItemInfo ) )
        {
            return (EItemmClassification)_ItemInfo.Classification;
        }

        return EItemmClassification.NONE;
    }

    /// <summary>
    /// The game object used for FX and sound is the grandparent of the avatar's object, the same
    /// rule that Start uses for the caster.
    /// </summary>
    GameObject GetTargetGameObject( AvatarManage TargetAvatarManage )
    {
        return TargetAvatarManage.gameObject.transform.parent.parent.gameObject;
    }

    // Register Caster-Avatar
    public AvatarManage CasterAvatar { get; set; }
    GameObject CasterGameObject { get; set; }

    /// <summary>
    /// The target object list is rebuilt from the avatar list after each change, so both stay
    /// aligned.
    /// </summary>
    public void AddTarget( AvatarManage TargetAvatar )
    {
        m_TargetAvatarList.Add(TargetAvatar);
        UpdateTargetGameObject();
    }

    public void RemoveTarget( AvatarManage TargetAvatar )
    {
        m_TargetAvatarList.Remove(TargetAvatar);
        UpdateTargetGameObject();
    }

    void UpdateTargetGameObject()
    {
        m_TargetGameObject.Clear();
        foreach( AvatarManage TargetAvatar in m_TargetAvatarList )
        {
            m_TargetGameObject.Add(GetTargetGameObject(TargetAvatar));
        }
    }

    public void ClearAllTarget()
    {
        m_TargetAvatarList.Clear();
        m_TargetGameObject.Clear();
    }

    GameObject GetFX( string Filename )
    {
        
        UnityEngine.Object _Ob  = BaseDataManager.GetInstance().GetFX(Filename);
        if( _Ob != null )
        {
            return _Ob as GameObject;
        }
        return null;
    }

    GameObject GetSound(string Filename)
    {
        UnityEngine.Object _Ob = BaseDataManager.GetInstance().GetSound(Filename);
        if (_Ob != null)
        {
            return _Ob as GameObject;
        }
        return null;
    }

    /// <summary>
    /// Always 6 and fixed, whatever the list holds.
    /// </summary>
    public int GetEventSize()
    {
        return CASTER_EVENT_SIZE + HIT_EVENT_SIZE;
    }

    /// <summary>
    /// Out-of-range indices return null instead of throwing.
    /// </summary>
    public Event GetEvent( int index )
    {
        if (index >= 0 && index < m_EventList.Count)
            return m_EventList[index];

        return null;
    }

	//note： GM命令专用！根据名称播放动作和特效
	public void Trigger( string EventName )
	{
		// Without a caster there is no avatar key to match against the table.
		if( CasterAvatar == null )
		{
			Debug.LogError( "AvatarEventPlayer.Trigger fail, caster is null!" );
			return;
		}
		
		//动作特效信息
		foreach( EntityLibrary.AvatarEvents _Info in EntityLibrary.TableManager.GetAvatarEventsTable().m_Container.Values )
		{
			// Both names are compared case-insensitively; only the first matching row is used.
			if( _Info.AvatarName.ToLower() == CasterAvatar.GetAvatarKey().ToLower() && _Info.EventName.ToLower() == EventName.ToLower() )
			{
				//解析动作特效内容
				ParseString( _Info.EventData );
				
				//播放动作特效
				Trigger();
				
				return;
			}
		}
	}

    /// <summary>
    /// The slots are parsed before this runs, so a refused trigger still leaves the new contents in
    /// place.
    /// </summary>
    public void Trigger()
    {
        // Example: the last slot fires at 0.5s, then the 0.4s lock counts down; Trigger works
        // again once the delay is at or below 0.
        if (m_FinishPlayTimeDelay > 0)
        {
            // 无法连续播放，来的时候会发现动画已经Finish了
            Debug.Log("AvatarEventPlayer.Trigger fail, finish FinishPlayTimeDelay > 0");
            return;
        }

        m_FinishPlayTimeDelay = FinishPlayTimeDelay;

        for(int Index = 0; Index < m_EventList.Count; Index++)
        {
            m_EventList[Index].Trigger();
        }
    }

    /// <summary>
    /// Caster is taken from this object's AvatarManage, and its FX and sound object from that
    /// avatar's grandparent.
    /// </summary>
    void Start()
    {
        CasterAvatar        = GetComponent<AvatarManage>();
        CasterGameObject    = CasterAvatar.gameObject.transform.parent.parent.gameObject;
    }

    void Update()
    {
        for(int Index = 0; Index < m_EventList.Count; Index++)
        {
            m_EventList[Index].Update( Time.deltaTime );
        }

        // Check Final Playing State
        for (int Index = 0; Index < m_EventList.Count; Index++)
        {
            // While any slot is still counting down, the finish lock is frozen.
            if (m_EventList[Index].Playing)
                return;
        }

        // Update Finish
        m_FinishPlayTimeDelay -= Time.deltaTime;
    }

    /// <summary>
    /// Returns false only once the lock is below zero; at exactly 0, including before the first
    /// frame, it still reports playing.
    /// </summary>
    public bool IsPlaying()
    {
        if (m_FinishPlayTimeDelay < 0)          // Finish播放之后0.4秒的时间禁止播放别的动作
            return false;

        return true;
    }


    #region FileIO
    /// <summary>
    /// Buffer filled by WriteBegin and WriteOutString; each value is followed by '$'.
    /// </summary>
    string m_OutString = string.Empty;
    void WriteBegin()
    {
        m_OutString = "VER1$";
    }

    void WriteOutString( System.Object Obj )
    {
        m_OutString += Obj.ToString() + "$";
    }

    /// <summary>
    /// Example output for one slot: "VER1$6$False$ANIM$FX$SND$0.1$...", one group of five fields
    /// per slot, in slot order.
    /// </summary>
    public string GenerateString()
    {
        WriteBegin();
        WriteOutString( m_EventList.Count );
        for( int Index = 0; Index < m_EventList.Count; Index++ )
        {
            WriteOutString( m_EventList[Index].IsHitEvent );
            WriteOutString( m_EventList[Index].AnimationName );
            WriteOutString( m_EventList[Index].FXName );
            WriteOutString( m_EventList[Index].SoundName );
            WriteOutString( m_EventList[Index].TriggerTime );
        }

        return m_OutString;
    }

    /// <summary>
    /// Reads the fields in the order GenerateString writes them; strings with another version tag
    /// are ignored.
    /// </summary>
    class EventStringParser
    {
        string[] m_StringArray;
        int m_ReadIndex;

        public AvatarEventPlayer EventPlayer { get; set; }
        /// <summary>
        /// Increments first and then reads, so index 0, the version tag, is skipped.
        /// </summary>
        string ReadString()
        {
            m_ReadIndex ++;
            return m_StringArray[m_ReadIndex];
        }

        public void ParseString( string Source )
        {
            m_ReadIndex = 0;
            m_StringArray = Source.Split(new char[] { '$' });

            // version.
            if (m_StringArray[0] == "VER1")
                ParseVER1();
        }

        /// <summary>
        /// Caster entries fill slots 0,1,2 and hit entries fill 3,4,5, in order of appearance;
        /// slots not named in the string keep their old contents.
        /// </summary>
        public void ParseVER1()
        {
            int CasterIndexOffset   = 0;
            int HitIndexOffset      = CASTER_EVENT_SIZE;

            int _Count = int.Parse(ReadString());
            for( int Index = 0; Index < _Count; Index++ )
            {
                // bool.Parse accepts "True" and "False" as written by bool.ToString.
                bool _IsHitEvent = bool.Parse(ReadString());
                Event _Event = null;
                if( _IsHitEvent )
                {
                    _Event = EventPlayer.m_EventList[HitIndexOffset];
                    HitIndexOffset ++;
                }
                else
                {
                    _Event = EventPlayer.m_EventList[CasterIndexOffset];
                    CasterIndexOffset ++;
                }

                _Event.AnimationName = ReadString();
                _Event.FXName = ReadString();
                _Event.SoundName = ReadString();
                _Event.TriggerTime = float.Parse(ReadString());
            }
        }
    }
    EventStringParser m_Parser = new EventStringParser();
    /// <summary>
    /// Links the shared parser to this player before parsing so that slots are written into this
    /// instance.
    /// </summary>
    public void ParseString( string Source )
    {
        m_Parser.EventPlayer = this;
        m_Parser.ParseString(Source);
    }
    #endregion
}
