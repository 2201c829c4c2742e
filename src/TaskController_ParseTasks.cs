/*
 * Editor commands that rebuild the story or career task arrays from a comma-separated text asset,
 * one mission per line, and then fill descriptions from a second asset. Start and finish names are
 * resolved through MP into transforms.
 */
using System;
using UnityEngine;

public partial class TaskController : MonoBehaviour
{
    public TextAsset missions;
    public TextAsset Description;

    [ContextMenu("Parse Story Missions")]
    public void ParseStoryMissions()
    {
        // The array is passed by ref because ParseMissions replaces it with a new one.
        ParseMissions(ref story);
    }

    [ContextMenu("Parse Career Missions")]
    public void ParseCareerMissions()
    {
        ParseMissions(ref career);
    }

    private void ParseMissions(ref Task[] ParseTasks)
    {
        // Without an asset, the target array is left as it was.
        if (missions == null)
        {
            return;
        }

        // Empty lines are dropped, so a trailing newline adds no task.
        string[] data = missions.text.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        ParseTasks = new Task[data.Length];
        for (int i = 0; i < data.Length; i++)
        {
            Task task  = new Task();
            // Columns: 1 start point, 2 end point, 3 reward, 4 night flag, 5 rain flag, 6 item
            // type, 7 seconds, 8 description; column 0 is not read. A comma inside the description
            // would split it.
            string[] s     = data[i].Split(',');
            ItemType t = (ItemType)Enum.Parse(typeof(ItemType), s[6]);
            int r      = int.Parse(s[3]);
            string n   = s[4];
            string rain = s[5];
            string startPosition = s[1];
            string endPosition = s[2];

            Transform start = MP[(PointType)Enum.Parse(typeof(PointType), startPosition)];
            Transform end = MP[(PointType)Enum.Parse(typeof(PointType), endPosition)];

            task.StartPosition    = start;
            task.FinishPosition   = end;
            task.actionRequired = t;
            task.reward         = r;
            // Any nonzero number counts as true for night and rain.
            task.night          = int.Parse(n) != 0;
            task.rain           = int.Parse(rain) != 0;
            task.description = s[8];
            ParseTasks[i]        = task;
            string timer        = s[7];
            task.time           = int.Parse(timer);
            // A time of 0 or less means the mission has no timer.
            task.isOnTimer      = task.time > 0;
        }
    }
    [ContextMenu("Parse Description")]
    private void ParseDescription() 
    {
        if(Description == null)
        {
            return;
        }
        // Splitting on each newline character with empty entries removed handles both LF and CRLF
        // endings.
        string[] data = Description.text.Split(System.Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
        int i = 0;
        foreach(string s in data)
        {
            string[] subString = s.Split(',');
            // Line i supplies the story description in its first field and the career description
            // in its second, both at index i.
            story[i].description = subString[0];
            career[i].description = subString[1];
            i++;
        }
    }
}
