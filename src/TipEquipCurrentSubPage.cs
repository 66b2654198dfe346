/*
 * Binds the current column's widgets under the CurrentPanel object through TipEquipSubPageBase;
 * both equipment tip pages use it.
 */
using UnityEngine;
using EntityLibrary;
using Global_Define;
using GameLogic;
using Peldevio;

public class TipEquipCurrentSubPage : TipEquipSubPageBase
{
    public const string m_sPanelID = "CurrentPanel";

    private const string LOG_SCOP = "TipItemCurrentSubPage";

    public bool Init()
    {
        return _InitEquipPanel(m_sPanelID);
    }
}
