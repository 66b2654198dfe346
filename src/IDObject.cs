/*
 * Holds a 64-bit ID, where 0 marks the object as invalid.
 */
using UnityEngine;
using System;
public class IDObject : MonoBehaviour
{
    public UInt64 ID;
    public bool IsInvalid()
    {
        return 0uL == this.ID;
    }
};
