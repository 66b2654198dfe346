using LitJson;

/// <summary>
/// Jsonハンドラー
/// </summary>
public class JsonHandler
{
	/// <summary>
    /// オブジェクトをJson式文字列へ変更する
    /// </summary>
    public static string ObjectToJson( object p_obj )
    {
        // Thin wrapper over LitJson's JsonMapper; serialization follows its rules for public
        // members.
        return JsonMapper.ToJson( p_obj );
    }

    /// <summary>
    /// Json式文字列をオブジェクトへ変更する
    /// </summary>
    public static T JsonToObject< T >( string p_strJson )
    {
        // Parse errors from LitJson are not caught here and reach the caller.
        return JsonMapper.ToObject< T > ( p_strJson );
    }
}
