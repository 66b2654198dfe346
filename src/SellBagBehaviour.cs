using UnityEngine;
using EntityLibrary;

public class SellBagBehaviour : MonoBehaviour
{
    public void OnUpdate(TownPlayerEntity PlayerEntity)
    {
    }
}
