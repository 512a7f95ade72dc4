/*
 * Reads and writes raw text in a fixed file named "SeasonJsonData" through FileTool, with no JSON
 * conversion.
 */
using UnityEngine;
using Newtonsoft.Json;


public class SeasonJsonData : IJsonData<SeasonJsonData>
{
    private string fileName = "";
    public SeasonJsonData()
    {
        fileName = "SeasonJsonData";
    }

    public string GetJsonData()
    {
        return FileTool.ReadFile(fileName);     
    }

    public void SetJsonData(string data)
    {
        FileTool.createORwriteFile(fileName, data);
    }
}
