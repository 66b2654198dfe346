/*
 * Wraps a named table's raw bytes from the BaseDataManager singleton in a MemoryStream for
 * readers; the Resources variant simply delegates to the same lookup.
 */
using System.IO;       
using UnityEngine;

public class TableLoader
{
    public static  MemoryStream GetTableMemoryStream(string Filename)
    {
        TextAsset textAsset = BaseDataManager.GetInstance().GetTable(Filename);
        if (textAsset == null)
        {
            UnityEngine.Debug.LogError("load " + Filename + " table fail!");
            // An empty stream rather than null, so callers read zero bytes.
            return new MemoryStream();
        }
        return new MemoryStream(textAsset.bytes);
    }

    public static MemoryStream GetTableMemoryStreamByResources(string Filename)
    {
        return GetTableMemoryStream(Filename);
    }

}
