/*
 * Sends scoped log messages to one of two outputs: Unity's Debug console once the TrainPlayer
 * scene has been seen, and PeldevioDebug otherwise. Editor output is formatted as "Scope : Text".
 */
using UnityEngine;
using Peldevio;

public class EditorLog
{
    private const string LOG_SCOP = "EditorLog";
    
    private static bool m_bIsEditor = false;
    /// <summary>
    /// Gates only Log and Fatal; Warning and Error print regardless of this flag.
    /// </summary>
    private static bool m_bEnableAllLog = false;
    
    public static void Log(  string Scope , string Text )
    {
        if( m_bEnableAllLog == false )
            return;

        if( CheckEditorMode() == true )
        {
            Debug.Log( Scope + " : " + Text );
        }
        else
        {
            PeldevioDebug.Log( Scope , Text );
        }
    }

    public static void Warning(  string Scope , string Text )
    {        
        if( CheckEditorMode() == true )
        {
            Debug.LogWarning( Scope + " : " + Text );
        }
        else
        {
            PeldevioDebug.Warning( Scope , Text );
        }
    }
    
    public static void Error(  string Scope , string Text )
    {
        if( CheckEditorMode() == true )
        {
            Debug.LogError( Scope + " : " + Text );
        }
        else
        {
            PeldevioDebug.Error( Scope , Text );
        }
    }

    public static void Fatal(  string Scope , string Text )
    {
        if( m_bEnableAllLog == false )
            return;

        if( CheckEditorMode() == true )
        {
            // Fatal has no Debug level of its own here, so in editor mode it goes out as an error.
            Debug.LogError( Scope + " : " + Text );
        }
        else
        {
            PeldevioDebug.Fatal( Scope , Text );
        }
    }

    /// <summary>
    /// Latches: once the loaded level is TrainPlayer the flag stays true, even after later scene
    /// changes.
    /// </summary>
    public static bool CheckEditorMode()
    {
        if( m_bIsEditor == true )
            return true;

        if( Application.loadedLevelName == "TrainPlayer" )
        {
            m_bIsEditor = true;
        }

        return m_bIsEditor;
    }
}
