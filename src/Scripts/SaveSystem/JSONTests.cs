/*
 * Round-trips a save-file header through Unity's JsonUtility: TestSave writes a sample to
 * testJson.txt in the working directory, and TestParse reads that file back and logs it, so
 * TestParse needs TestSave to run first.
 */
using UnityEngine;
using System.IO;
using MoreLinq;

public class JSONTests : MonoBehaviour
{
    private void TestSave()
    {
        string testJsonData = JsonUtility.ToJson(new SaveSystem.SaveFileInfo(1,
            "TestStory", "Henry Gibson",
            40, 0,
            "27.01.2022",
            "0.0.0",
            "Day 0", 0, ""));

        File.WriteAllText(("testJson.txt"), testJsonData);
    }

    private void TestParse()
    {
        // File.ReadAllText throws if the file does not exist.
        var parsedData = JsonUtility.FromJson<SaveSystem.SaveFileInfo>(File.ReadAllText("testJson.txt"));
        Debug.Log(parsedData.Print());
    }
}
