/*
 * Names two FX kinds, plain effects at 0 and scene effects at 1.
 */
using UnityEngine;

namespace FX
{
    public enum EFXType
    {
        EFXT_FX = 0,
        EFXT_SCENE_FX = 1,
    }

}
