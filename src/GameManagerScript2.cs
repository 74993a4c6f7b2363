/*
 * Reads the standards from a text file of key:value lines, builds one StackDataAPI2 per record,
 * splits them by grade into three lists and then asks every tower to copy its grade's list onto
 * its blocks. A record is closed by its standarddescription line, so its other fields must come
 * before it, and any fields after the last such line are dropped. Towers are loaded at the end of
 * Start so the lists exist before they are read.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;

/// <summary>
/// Plain record for one standard; its fields match the keys read from the file and the fields
/// TowerController copies onto each block.
/// </summary>
public class StackDataAPI2{
    public int id;
    public string subject;
    public string grade;
    public int mastery;
    public string domainid;
    public string domain;
    public string cluster;
    public string standardid;
    public string standarddescription;
}

public class GameManagerScript2 : MonoBehaviour
{
    public StackDataAPI2 stackData;
    public List<StackDataAPI2> DataList;

    public List<StackDataAPI2> sixthGradeList;
    public List<StackDataAPI2> seventhGradeList;
    public List<StackDataAPI2> eighthGradeList;


    // Start is called before the first frame update
    void Start()
    {
        // The path is relative to the working directory, and a missing file throws here, so no
        // lists are built and no tower is loaded.
        var lines = File.ReadAllLines("Assets/Scripts/SampleData.txt");
        DataList = new List<StackDataAPI2>();
        // create new stack data object
        var obj = new StackDataAPI2();
        // split api results by new line
        foreach (var line in lines)
        {
            // split objects at the first colon, so values keep their own colons
            var properties = line.Split(new[] { ':' }, 2);
            Debug.Log(properties);
            if (properties.Length >= 2)
            {
                Debug.Log("BLOCK");
                // assign each attribute to a stack data property
                switch (properties[0])
                {
                    case "id":
                        // int.Parse throws on a value that is not a whole number, which stops
                        // Start before any tower is loaded.
                        obj.id = int.Parse(properties[1]);
                        break;
                    case "subject":
                        obj.subject = properties[1];
                        break;
                    case "grade":
                        obj.grade = properties[1];
                        break;
                    case "mastery":
                        obj.mastery = int.Parse(properties[1]);
                        break;
                    case "domainid":
                        obj.domainid = properties[1];
                        break;
                    case "domain":
                        obj.domain = properties[1];
                        break;
                    case "cluster":
                        obj.cluster = properties[1];
                        break;
                    case "standardid":
                        obj.standardid = properties[1];
                        break;
                    case "standarddescription":
                        obj.standarddescription = properties[1];
                        DataList.Add(obj);
                        obj = new StackDataAPI2();
                        Debug.Log("newBlock");
                        break;
                    default:
                        break;
                }
            }
        }
        Debug.Log(DataList.Count);

        // sort the standards into their grade's list, then give each tower its own
        sixthGradeList = new List<StackDataAPI2>();
        seventhGradeList = new List<StackDataAPI2>();
        eighthGradeList = new List<StackDataAPI2>();
        foreach (var data in DataList)
        {
            // Grade values must match exactly: "grade: 6th Grade" yields " 6th Grade" with its
            // leading space, and a record whose grade matches none of the three stays in DataList
            // but reaches no tower.
            if (data.grade == "6th Grade")
            {
                sixthGradeList.Add(data);
            }
            else if (data.grade == "7th Grade")
            {
                seventhGradeList.Add(data);
            }
            else if (data.grade == "8th Grade")
            {
                eighthGradeList.Add(data);
            }
        }
        foreach (TowerController tower in FindObjectsOfType<TowerController>())
        {
            tower.LoadStackData();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
