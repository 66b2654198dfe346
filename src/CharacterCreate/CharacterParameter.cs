/*
 * Holds the player's in-progress character choices, written by CharacterCreateSystem: the selected
 * 1-based number and display name for each category, plus each category's option count.
 */
using System;
using UnityEngine;

namespace CharacterCreate
{
    public class CharacterParameter
    {
        public string m_sNickName = string.Empty;
        public UInt16 m_shHair = 1;
        public UInt16 m_shFace = 1;
        public UInt16 m_shBody = 1;
        public UInt16 m_shWeapon = 1;
        public UInt16 m_shHelmet = 1;
        /// <summary>
        /// Category counts come from the parsed table. While they are 1, the setters wrap every
        /// value to 1.
        /// </summary>
        public UInt16 m_shHairMax = 1;
        public UInt16 m_shFaceMax = 1;
        public UInt16 m_shBodyMax = 1;
        public UInt16 m_shWeaponMax = 1;
        public UInt16 m_shHelmetMax = 1;
        public string m_sHairName = string.Empty;
        public string m_sFaceName = string.Empty;
        public string m_sBodyName = string.Empty;
        public string m_sWeaponName = string.Empty;
        public string m_sHelmetName = string.Empty;

        /// <summary>
        /// Resets selections to 1 and names to empty; the Max fields keep their values.
        /// </summary>
        public void Init()
        {
            m_sNickName = string.Empty;
            m_shHair = 1;
            m_shFace = 1;
            m_shBody = 1;
            m_shWeapon = 1;
            m_shHelmet = 1;
            m_sHairName = string.Empty;
            m_sFaceName = string.Empty;
            m_sBodyName = string.Empty;
            m_sWeaponName = string.Empty;
            m_sHelmetName = string.Empty;
        }
    }
}
