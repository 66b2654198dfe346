/*
 * Receives animation callbacks for an avatar. Each of the three handlers checks the shared static
 * Disable flag and then returns. A delegate type and field let callers attach an end-of-animation
 * callback that takes the avatar name and the animation name.
 */
using UnityEngine;

using Audio;


//------------------------------------------------------------------------------
// 动作特效相关
//------------------------------------------------------------------------------
// 新版本的动作特效使用了Animation Component 的event发送机制。
//------------------------------------------------------------------------------
public class AvatarEvent : MonoBehaviour
{
    /// <summary>
    /// Static, so setting it affects every AvatarEvent at once.
    /// </summary>
    public static bool Disable = false;

    void EndEvent()
    {
        if (Disable)
            return;

    }

    void Event1(int nTableIndex)
    {
        if (Disable)
            return;

    }

    void Event2(int nTableIndex)
    {
        if (Disable)
            return;

    }

	public delegate void OnAnimationEnd( string AvatarName, string AnimationName );
	public OnAnimationEnd onAnimationEnd = null;
}
