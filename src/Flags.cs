/*
 * Reads and writes single bits inside a byte, so many on/off user flags fit in a few bytes. An
 * EUserFlagType value divided by 8 picks the byte and modulo 8 picks the bit; for example,
 * EFT_TRAIN_BREAK_2 (2) is bit 2 of byte 0.
 */
using UnityEngine;
using System;
using Peldevio;

internal class Flags
{
    public enum EUserFlagType
    {
        EFT_FINISH_TRAIN 		= 0,
		EFT_TRAIN_BREAK_1		= 1,
		EFT_TRAIN_BREAK_2		= 2,
    }

    private static string LOG_SCOP = "Flags";

    /// <summary>因為伺服器記錄資料用short，為了節省空間存放方式採用bit存放
    /// 這個function是需要取用某個bit的值時
    /// 讀取第幾個byte改為 UserFlag = ((int)(EUserFlagType.EFT__XXXXX))/8
    /// byOrigin傳入UserFlag的值
    /// 並將byByteIndex改為((int)(EUserFlagType.EFT__XXXXX))%8
    /// byByteIndex傳入((int)(EUserFlagType.EFT__XXXXX))%8的值
    /// 即可取得
    /// </summary>

    private static bool m_bDebugLog = false;
    /// <summary>
    /// The mask is 1 shifted left by the index. For byOrigin 5 (binary 101), index 2 gives 5 &amp;
    /// 4 = 4, so true, while index 1 gives 5 &amp; 2 = 0, so false.
    /// </summary>
    public static bool GetBitValue(byte byOrigin, byte byByteIndex)
    {
        if (m_bDebugLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "GetBitValue: byOrigin=" + byOrigin + ", byByteIndex=" + byByteIndex);
        }
        bool _bResult = false;

        //往左位移byByteIndex個byte，做＆判斷是否大於零，若是=>true；若否，回傳false
        if ((byOrigin & (1 << byByteIndex)) != 0)
        {
            _bResult = true;
        }

        if (m_bDebugLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "GetBitValue: _bResult=" + _bResult);
        }
        return _bResult;
    }

    //設定Flag時使用
    public static void SetBitValue(ref byte byOrigin, byte byByteIndex, bool bValue)
    {
        if (m_bDebugLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "SetBitValue: byOrigin=" + byOrigin + ", byByteIndex=" + byByteIndex + ", bValue=" + bValue);
        }

        byte _byResult;
        // True ORs the mask in and false ANDs with its complement, so the other seven bits keep
        // their values; for example, clearing bit 0 of 5 gives 5 & ~1 = 4.
        if (bValue)
        {
            //將相應byte設定為1
            _byResult = (byte)(byOrigin | (1 << byByteIndex));
        }
        else
        {
            //將相應byte設定為0
            _byResult = (byte)(byOrigin & (~(1 << byByteIndex)));
        }

		// The result is written back through the ref parameter; the caller's byte is the output.
		byOrigin = _byResult;

        if (m_bDebugLog)
        {
            PeldevioDebug.Log(LOG_SCOP, "GetBitValue: _byResult=" + _byResult);
        }

    }
}
