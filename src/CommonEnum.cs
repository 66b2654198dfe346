/// <summary>
/// Holds a mouse-button enum; EMBT_MAX, whose value is 3, follows the three buttons.
/// </summary>
public class CommonEnum
{
    public enum EMouseButtonType
    {
        EMBT_Left,
        EMBT_Right,
        EMBT_Middle,
        EMBT_MAX
    }
}
