/*
 * Converts tab-separated table files under StreamingAssets into one JSON string per data row. Read
 * picks the decrypting or plain reader by GameManager.UseDecrypt. Unless the first line already
 * starts with '{', it takes the second and third lines as per-column type and field-name rows and
 * passes every later line to AppendJson. AppendJson writes string, int and float cells as JSON
 * values. Cells of any other type go to TransGetTableTree, which expands cells marked GEA, GHT,
 * GHS or GMP into serialized actions, action trees or map layers built with BuildHighAction.
 */
using System.Text;
using UnityEngine;

//标准表读取规则
//前三行为 基本数据类型 对应服务器数据结构  属性名  
//第四行之后 为内容，读取后解析为标准JSON
//不支持的类型数据请声明为string
public class ReadTable
{
    /// <summary>
    /// Matched exactly, case included, against the type row; a column with any other type name is
    /// routed to TransGetTableTree.
    /// </summary>
    private const string stringKey = "string";
    private const string intKey = "int";
    private const string floatKey = "float";

    
    public static string[] ReadAllLinesAndDecode(string path)
    {
        return Read(path);
    }
    
    public static string[] Read(string path)
    {
        string[] values = null;
        if (SingletonComponent<GameManager>.Instance.UseDecrypt)
        {
            values = Utils_File.ReadStreamingAssetAllLinesDecrypeWhitByte(path);//path必须是以StreamingAssets为根目录的相对路径
        }
        else
        {
            values = Utils_File.ReadStreamingAssetAllLines(path);
        }
        // Conversion needs at least three lines and a first line longer than one character that
        // does not start with '{'. Otherwise the lines come back unchanged. With exactly three
        // lines the result is an empty array.
        if (values != null && values.Length > 0 && values[0].Length > 1 && values[0].ToCharArray()[0] != '{' && values.Length >= 3)
        {
            string[] keys = values[1].Split('\t');
            string[] keyTypes = values[2].Split('\t');
            string[] result = new string[values.Length - 3];
            for (int i = 3, length = values.Length; i < length; i++)
            {
                string[] valueUnit = values[i].Split('\t');
                // Lines of zero or one character are not converted and leave a null slot in
                // result; the dictionary loaders skip such slots with IsNullOrEmpty.
                if (values[i].Length > 1 && valueUnit.Length > 0)
                {
                    result[i -3] = AppendJson(keys, keyTypes, valueUnit);
                }
            }
            return result;
        }
        if (values == null)
        {
            // A null from the reader becomes an empty array, so callers can loop over the result
            // without a null check.
            values = new string[0];
        }
        return values;
    }

    /// <summary>
    /// Example: types {"int","string"}, names {"ID","Name"} and cells {"5","abc"}. Column 0 writes
    /// {"ID":5, column 1 adds ,"Name":"abc", and the closing brace gives {"ID":5,"Name":"abc"}. The
    /// loop runs over names, so the type and cell arrays need at least as many entries.
    /// </summary>
    public static string AppendJson(string[] types, string[] names, string[] values)
    {
        string resultJso = string.Empty;
        StringBuilder json = new StringBuilder();
        json.Append("{\"");
        for (int i = 0; i < names.Length; i++)
        {
            string type = types[i];
            // Empty cells and the literal text null add no key, so JsonUtility leaves that field
            // at its default when the row is parsed.
            if (!string.IsNullOrEmpty(values[i]) || values[i].Trim().Length < 0)
            {
                if (values[i] == "null")
                {
                    continue;
                }
                if (i > 0)
                {
                    json.Append(",\"");
                }
                switch (type)
                {
                    case stringKey:
                        json.Append(names[i] + "\":\"" + values[i] + "\"");
                        break;
                    case intKey:
                        json.Append(names[i] + "\":" + values[i]);
                        break;
                    case floatKey:
                        json.Append(names[i] + "\":" + values[i]);
                        break;
                    default:
                        // A cell with no marker comes back from TransGetTableTree unchanged and is
                        // written unquoted, so it must already be valid JSON, such as [1,2,3] for
                        // an int[] field.
                        json.Append(names[i] + "\":" + TransGetTableTree(values[i]));
                        break;
                }
            }
        }
        json.Append("}");
        resultJso = json.ToString();
        return resultJso;
    }

    /// <summary>
    /// Markers are tested with Contains in the order GEA, GHT, GHS, GMP, and the first three
    /// characters are then dropped, so the marker must open the cell. The regex keeps the text
    /// between the first '[' and the last ']', and an unbracketed group matches as empty.
    /// </summary>
    public static string TransGetTableTree( string value)
    {
        string resultStr = value;
        if (value.Contains("GEA"))
        {
            // Example: GEA[60_2&5,null,null,1&7]|[40&8] gives two EnemyActions. The first has
            // ActionProbability 60, actionType 2 and HighActions from templates 5 (ActionTarget 1)
            // and 7; the second has probability 40, keeps its default actionType and has one
            // HighAction from template 8.
            string actionStr = value.Substring(3, value.Length - 3);
            string[] actions = actionStr.Split('|');
            StringBuilder result = new StringBuilder();
            for (int j = 0; j < actions.Length; j++)
            {
                var firstAction = new EnemyAction();
                var powerAndAction = actions[j];
                var maths = System.Text.RegularExpressions.Regex.Match(powerAndAction, @"(?is)(?<=\[)(.*)(?=\])", System.Text.RegularExpressions.RegexOptions.IgnoreCase);//获取敌人一回合动作
                var strValue = maths.Value;//表要求将伤害技能等单体动作放在一个枝干中
                var tempActionStr = strValue.Split('&');
                var tempActionTypes = tempActionStr[0].Split('_');
                firstAction.ActionProbability = Utils_Mathf.StrToInt(tempActionTypes[0]);
                if(tempActionTypes.Length > 1)
                {
                    firstAction.actionType = (Utils_Mathf.StrToInt(tempActionTypes[1]));
                }
                HighAction[] turnActions = new HighAction[tempActionStr.Length - 1];
                for (int k = 0; k < tempActionStr.Length - 1; k++)
                {
                    var actionParams = tempActionStr[k + 1].Split(',');
                    turnActions[k] = BuildHighAction(actionParams);
                }
                firstAction.TurnActions = turnActions;
                if (j > 0)
                {
                    result.Append("," + JsonUtility.ToJson(firstAction) + string.Empty);
                }
                else
                {
                    result.Append('[');
                    result.Append(JsonUtility.ToJson(firstAction) + string.Empty);
                }
            }
            result.Append("]");
            resultStr = result.ToString();
        }

        else if (value.Contains("GHT"))
        {
            string actionStr = value.Substring(3, value.Length - 3);
            string[] actions = actionStr.Split('|');
            var highActionTree = new HighActionTree();
            // The first '|' group is raw JSON for Determine rather than a bracketed list; in later
            // groups every '&' part is a HighAction with no probability prefix.
            highActionTree.Determine = JsonUtility.FromJson<Determine>(actions[0]);
            for (int j = 1; j < actions.Length; j++)
            {
                var maths = System.Text.RegularExpressions.Regex.Match(actions[j], @"(?is)(?<=\[)(.*)(?=\])", System.Text.RegularExpressions.RegexOptions.IgnoreCase);//获取敌人一回合动作
                var strValue = maths.Value;//表要求将伤害技能等单体动作放在一个枝干中
                var tempActionStr = strValue.Split('&');
                HighAction[] tempActions = new HighAction[tempActionStr.Length];
                for (int k = 0; k < tempActionStr.Length; k++)
                {
                    var actionParams = tempActionStr[k].Split(',');
                    tempActions[k] = BuildHighAction(actionParams);
                }
                // Group 1 fills middleActions1 and each later group overwrites middleActions2, so
                // a third group replaces the second; the output is one JSON object, not an array.
                if (j == 1)
                {
                    highActionTree.middleActions1 = tempActions;
                }
                else
                {
                    highActionTree.middleActions2 = tempActions;
                }
            }
            resultStr = JsonUtility.ToJson(highActionTree);
        }

        else if (value.Contains("GHS"))
        {
            // One bracketed list of '&'-separated HighActions, serialized as a JSON array.
            value = value.Substring(3, value.Length - 3);
            var maths = System.Text.RegularExpressions.Regex.Match(value, @"(?is)(?<=\[)(.*)(?=\])", System.Text.RegularExpressions.RegexOptions.IgnoreCase);//获取敌人一回合动作
            var strValue = maths.Value;//表要求将伤害技能等单体动作放在一个枝干中
            string[] actions = strValue.Split('&');
            StringBuilder result = new StringBuilder();
            HighAction highAction = new HighAction();
            for (int k = 0; k < actions.Length; k++)
            {
                var actionParams = actions[k].Split(',');
                highAction = BuildHighAction(actionParams);
                if (k > 0)
                {
                    result.Append("," + JsonUtility.ToJson(highAction) + string.Empty);
                }
                else
                {
                    result.Append('[');
                    result.Append(JsonUtility.ToJson(highAction) + string.Empty);
                }
            }
            result.Append("]");
            resultStr = result.ToString();
        }

        else if (value.Contains("GMP"))
        {
            value = value.Substring(3, value.Length - 3);
            var maths = System.Text.RegularExpressions.Regex.Match(value, @"(?is)(?<=\[)(.*)(?=\])", System.Text.RegularExpressions.RegexOptions.IgnoreCase);//获取敌人一回合动作
            var strValue = maths.Value;//表要求将伤害技能等单体动作放在一个枝干中
            // Unlike GEA, one pair of brackets wraps all layers: '|' separates layers and '&'
            // separates checkpoints. Each checkpoint's comma-separated fields go through int.Parse
            // and need at least three numbers.
            string[] layerStr = strValue.Split('|');
            StringBuilder result = new StringBuilder();
            for (int i = 0; i < layerStr.Length; i++)
            {
                var layer = new Layer(i, 0);//第2个参数是不可达点的数量
                var chackPoints = layerStr[i].Split('&');
                layer.m_CheckPoints = new CheckPoint[chackPoints.Length];
                for (int j = 0; j < chackPoints.Length; j++)
                {
                    var checkPoint = new CheckPoint(i, j);
                    var points = chackPoints[j].Split(',');
                    int[] values = new int[points.Length];
                    for (int k = 0; k < points.Length; k++)
                    {
                        values[k] = int.Parse(points[k]);
                    }
                    checkPoint.type = values[0];
                    checkPoint.prefabType = values[1];
                    checkPoint.actionPoint = values[2];
                    // Numbers after the third become connectPointIndexs: 1,2,3,0,4 gives type 1,
                    // prefabType 2, actionPoint 3 and connections [0,4]; with exactly three
                    // numbers the field keeps its default.
                    if (values.Length > 3)
                    {
                        checkPoint.connectPointIndexs = new int[values.Length -3];
                        checkPoint.connectPointIndexs = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Take(System.Linq.Enumerable.Skip(values, 3), checkPoint.connectPointIndexs.Length));
                    }

                    layer.m_CheckPoints[j] = checkPoint;
                }
                if (i > 0)
                {
                    result.Append("," + JsonUtility.ToJson(layer) + string.Empty);
                }
                else
                {
                    result.Append('[');
                    result.Append(JsonUtility.ToJson(layer) + string.Empty);
                }
            }
            result.Append("]");
            resultStr = result.ToString();
        }
        return resultStr;
    }

    /// <summary>
    /// 将数组参数转换成为一个 HighAction对象
    /// </summary>
    /// <param name="values"></param>
    /// <returns></returns>
    public static HighAction BuildHighAction(string[] values)
    {
        // Field 0 is the HighActionDictionary key for the starting action. Fields 1 to 7 override
        // it only when present and not the text null, so 3,null,null,2 keeps template 3's values
        // except ActionTarget 2.
        var action = HighActionDictionary.GetNewParam(int.Parse(values[0]));
        if (values.Length > 1 && values[1] != null && values[1] != "null")
        {
            action.PreBuffDuration = values[1];
        }

        if (values.Length > 2 && values[2] != null && values[2] != "null")
        {
            action.PreActionWorkTime = values[2];
        }

        if (values.Length > 3 && values[3] != null && values[3] != "null")
        {
            action.ActionTarget = int.Parse(values[3]);
        }

        if (values.Length > 4 && values[4] != null && values[4] != "null")
        {
            // Fields 4 and 5 split on '!' into the first entry of BaseAction1 and BaseAction2,
            // which the starting action must already contain.
            action.BaseAction1[0].values = values[4].Split('!');
        }

        if (values.Length >5 && values[5] != null && values[5] != "null")
        {
            action.BaseAction2[0].values = values[5].Split('!');
        }

        if (values.Length > 6 && values[6] != null && values[6] != "null")
        {
            action.BuffTarget = int.Parse(values[6]);
        }

        if (values.Length > 7 && values[7] != null && values[7] != "null")
        {
            action.TargetVfx = values[7];
        }
        return action;
    }
    
}
