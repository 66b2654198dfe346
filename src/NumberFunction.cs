/*
 * Static helpers: TransBool maps zero to false and any other uint or int to true, and InverseBool
 * flips a bool in place through ref.
 */
using UnityEngine;

public class NumberFunction : MonoBehaviour {

    public static bool TransBool(uint unValue)
    {
        if (unValue == 0)
        {
            return false;
        }

        return true;
    }

    public static bool TransBool(int nValue)
    {
        if (nValue == 0)
        {
            return false;
        }

        return true;
    }

    public static void InverseBool(ref bool bValue)
    {
        bool bTempValue = bValue;
        bValue = (!bTempValue);
    }

    // Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
