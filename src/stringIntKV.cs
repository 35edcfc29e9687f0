using System;

/// <summary>
/// One key/value entry of the save; the field names are the save's JSON names.
/// </summary>
[Serializable]
public class stringIntKV
{
    public string name;
    public int value;

    public stringIntKV()
    {
    }

    public stringIntKV(string name, int value)
    {
        this.name = name;
        this.value = value;
    }
}
