using UnityEngine;
using EntityLibrary;

/// <summary>
/// The bag state on the store's sell panel: one mark per item type, shown while that bag is full,
/// so the player sees which bag to sell from.
/// </summary>
public class SellBagBehaviour : MonoBehaviour
{
    /// <summary>
    /// Indexed by EItemType, weapon (0) to function (5). An unset entry is skipped.
    /// </summary>
    public GameObject[] m_FullMarks = new GameObject[(int)EItemType.EIT_MAX];

    public void OnUpdate(TownPlayerEntity PlayerEntity)
    {
        for (int idx = 0; idx < m_FullMarks.Length; ++idx)
        {
            if (m_FullMarks[idx])
            {
                m_FullMarks[idx].SetActive(PlayerEntity.m_BagsFull[(EItemType)idx]);
            }
        }
    }
}
