using UnityEngine;

public class TownObject : MonoBehaviour {

    /// <summary>
    /// Values are picked per object in the scene, so reordering them changes what existing objects
    /// are set to.
    /// </summary>
    public enum ENpcFunction
    {
        ENF_NULL,
        ENF_GAME,                   //Game
        ENF_BAG,                    //Bag
    }

    public ENpcFunction m_Function;

    public enum ENpcType
    {
        EAT_MAIL,                   //Mail Npc
        EAT_STORAGE,                //Storage Npc
    }

    public ENpcType m_NpcType;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
