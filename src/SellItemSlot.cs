using UnityEngine;
using EntityLibrary;

public class SellItemSlot : MonoBehaviour
{
    public delegate void ClickSellFinish(ulong EntityID);
    public event ClickSellFinish OnClickSell;
    public event ClickSellFinish OnClickSellIcon;

    public void OnUpdate(ItemEntity Item)
    {
    }
}
