/*
 * Binds the comparison column's widgets under the ComparePanel object using the shared equipment
 * lookups of TipEquipSubPageBase.
 */
using UnityEngine;
using EntityLibrary;
using Global_Define;
using GameLogic;
using Peldevio;

public class TipEquipCompareSubPage : TipEquipSubPageBase
{
    public const string m_sPanelID = "ComparePanel";

    private const string LOG_SCOP = "TipEquipCompareSubPage";

    public bool Init()
    {
        return _InitEquipPanel(m_sPanelID);
    }
}
