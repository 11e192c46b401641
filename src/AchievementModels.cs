/*
 * Plain data holders for an achievement and the costume it awards; the achievement's title and
 * condition are used as localization keys.
 */
using UnityEngine;


public class Achievement
{
    public string title;
    public Sprite dinoAsset;
    public string description {get; set;}
    public string condition;
    public CostumeModel costume;
    public Achievement(string title, Sprite dinoAsset, string condition, CostumeModel costumeData)
    {
        this.title = title;
        this.dinoAsset = dinoAsset;
        this.condition = condition;
        this.costume = costumeData;
    }
}

public class CostumeModel
{
    /// <summary>
    /// Only the two frame names are set here; id, name, preview and the other properties keep their
    /// defaults until assigned.
    /// </summary>
    public CostumeModel(string fr1, string fr2)
    {
        frame1 = fr1;
        frame2 = fr2;
    }

    public int id { get; set; }
    public string name { get; set; }
    public string description { get; set; }
    public string frame1 { get; set; }
    public string frame2 { get; set; }
    public string tag { get; set; } 
    public string preview { get; set; } 
    public int days { get; set; } 
}
