/*
 * Lists table files on screen. Start sets a default folder of StreamingAssets/Table/ when none is
 * assigned and creates an empty list, so OnGUI can draw before any load. The LoadAllTable button
 * fills the list with the folder's .txt files, each drawn as a 100-pixel-high button in a scroll
 * view below the toolbar.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class TableEditor : MonoBehaviour
{
    public string TableFolderPath;

    List<FileInfo> fileInfos;
    int ToolBarHigh = 100;
    int TableListOffset = 100;
    Rect LoadAllTableButton_Rect = new Rect(0, 0, 200 , 100);
    public Vector2 scrollPosition = Vector2.zero;

    // Start is called before the first frame update
    void Start()
    {
        if (TableFolderPath == null || TableFolderPath == string.Empty)
        {
            TableFolderPath = Application.streamingAssetsPath + "/Table/";
        }
        fileInfos = new List<FileInfo>();
    }

    void OnGUI()
    {
        if (GUI.Button(LoadAllTableButton_Rect, "LoadAllTable"))
        {
            fileInfos = Utils_File.GetDirectoryAllFileInfo(TableFolderPath, new string[] { "*.txt" });
        }
        // Content height is fileInfos.Count * 100, so 5 files give 500 pixels and the view scrolls
        // far enough to reach the last button.
        scrollPosition = GUI.BeginScrollView(new Rect(0, ToolBarHigh, 200, Screen.height - ToolBarHigh), scrollPosition, new Rect(0, ToolBarHigh, 200, fileInfos.Count * 100));
        for (int i = 0; i < fileInfos.Count; i++)
        {
            string des = fileInfos[i].Name;
            if (GUI.Button(new Rect(0, 100 + i * 100, 200, 100), des))
            {
            }
        }
        GUI.EndScrollView();
    }

    public List<string[]> GetAllTableInfo(string path)
    {
        return null;
    }


}
