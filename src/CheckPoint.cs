/*
 * A map node holding its layer and index, its outgoing links as indices into the next layer, a
 * type code, a prefab variant, an action cost and an event ID. It also carries per-type influence
 * counters used while the map is generated.
 */
using System;
using UnityEngine;

/**
 * 节点
 * */
[System.Serializable]
public class CheckPoint
{
    //当前节点的所在层
    public int pointlayer;

    //索引
    public int pointIndex;

    //当前节点连接的下一层节点
    public int[] connectPointIndexs;

    //当前节点的类型 1酒馆 2 商店 3随机事件 0战斗 4精英测试 5 大厅
    public int type;
    public int prefabType = 1;
    public int actionPoint = 1;

    //如果是随机事件点。这个记录对应的事件ID
    public int PointEventID;

    public int shopInfluences;
    public int TavernInfluences;
    public int EventInfluences;
    public int MaelInfluences;

    public UnityEngine.Vector2 pos;
    public bool ShowState = true;
    public bool Selected = false;
    public CheckPoint(int layer, int index)
    {
        pointlayer = layer;
        pointIndex = index;
        
    }
}
