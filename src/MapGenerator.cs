/*
 * Builds a layered node map for one stage, assigns node types, and converts maps to and from a
 * compact string. CreateMap sets the static config, the maelstrom flag and the pre-allocated event
 * list. SetPointInfo and CheckInfluences read that state, so CreateMap must run first.
 * CreatePointAndPassRoad creates every node except the final one and links each to a run of
 * consecutive next-layer indices. SetAllCheckPointType then places taverns, shops, events and
 * maelstroms. Each placement spreads influence along links, and those counters make later nodes
 * ineligible for the same type.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

/**
 * 地图生成
 * */
public class MapGenerator
{
    /// <summary>
    /// Events handed out during the current CreateMap call. SetPointInfo passes the list to
    /// GetOneEvent and appends to it. It is recreated at the start of each CreateMap.
    /// </summary>
    static List<EventConfig> PreAllocatedEvent;
    static StageConfig m_mapConfig = null;
    static bool HasMaelStrom;

    public static List<Layer> CreateMap(StageConfig mapConfig, bool HasMaelStrom)
    {
        PreAllocatedEvent = new List<EventConfig>();
        MapGenerator.HasMaelStrom = HasMaelStrom;
        m_mapConfig = mapConfig;
        var layerCount = mapConfig.LayerCount;
        var checkPointMin = mapConfig.LayerCheckPointLimit[0];
        var checkPointMax = mapConfig.LayerCheckPointLimit[1] + 1;

        // Sizes of the two layers created just before. lastLayer starts at 1 for the single-node
        // last layer and prelayer at 0, so the first roll is never rejected.
        var prelayer = 0;
        var lastLayer = 1;
        List<Layer> layers = new List<Layer>();
        //创建1个元素的最后层
        Layer layer = new Layer(layerCount, 1);
        layers.Insert(0, layer);
        layer.m_CheckPoints[0] = new CheckPoint(layerCount, 0);
        layer.m_CheckPoints[0].connectPointIndexs = new int[0];
        layer.m_CheckPoints[0].actionPoint = Utils_Mathf.Range(AdventureData.layerConfigs[layerCount - 1].ActionPointRange[0],
                AdventureData.layerConfigs[layerCount - 1].ActionPointRange[1]);
        layer.m_CheckPoints[0].type = 5;
        //创建1个元素的第1层
        Layer layer1 = new Layer(0, 1);
        layer1.m_CheckPoints[0] = new CheckPoint(0, 0);
        layers.Insert(0, layer1);

        for (int i = layerCount - 1; i >= 1; i--)
        {
            // A roll is redrawn only when it equals both previous sizes, so two equal neighbours
            // are allowed but not three in a row. After sizes 3 and 3, another 3 is rerolled.
            int pointCount = Utils_Mathf.Range(checkPointMin, checkPointMax);
            //后2层的点不能相等
            while (pointCount == lastLayer && pointCount == prelayer)
            {
                pointCount = Utils_Mathf.Range(checkPointMin, checkPointMax);
            }
            Layer layerT = new Layer(i, pointCount);
            // Because i counts down and each layer goes in at position 1, the final order is
            // ascending. With LayerCount 4 the inserts are 3, then 2, then 1, giving layers
            // 0,1,2,3,4.
            layers.Insert(1, layerT);

            prelayer = lastLayer;
            lastLayer = pointCount;
        }
        // Order matters here. Links must exist before types spread influence along them. The start
        // node's links are written last because CreatePointAndPassRoad rebuilds layers[0] and
        // replaces the node made above. Only the Layer object survives, so layer1.m_CheckPoints[0]
        // already refers to the new node.
        CreatePointAndPassRoad(layers, mapConfig);
        SetAllCheckPointType(layers, mapConfig);
        // The start node links to every node of layer 1; for example, 4 nodes give 0,1,2,3. This
        // overrides the links the general rule chose.
        layer1.m_CheckPoints[0].connectPointIndexs = new int[layers[1].m_CheckPoints.Length];
        for (int i = 0; i < layer1.m_CheckPoints[0].connectPointIndexs.Length; i++)
            layer1.m_CheckPoints[0].connectPointIndexs[i] = i;

        return layers;
    }

    public static void ReplaceTwoEventToMaelstrom()
    {
    }
    public static void FindAllSameWay(List<Layer> layers)
    {
        for (int i = 0; i < layers[0].m_CheckPoints.Length; i++)
        {
            string passroad = string.Empty;
            GoAllCanGo(passroad, layers[0].m_CheckPoints[i], layers);
        }
    }
    public static void SetPassRoad_RecursiveBacktracker(List<Layer> layers, StageConfig mapConfig)
    {


    }

    /// <summary>
    /// Depth-first walk that appends layer_index_type| for each node. Strings are immutable, so
    /// each branch extends its own copy of the prefix. Reaching the last layer logs the route,
    /// giving one log line per distinct route from the starting node.
    /// </summary>
    public static void GoAllCanGo(string passroad, CheckPoint checkPoint, List<Layer> layers)
    {
        passroad += (checkPoint.pointlayer + "_" + checkPoint.pointIndex + "_" + checkPoint.type + "|");
        if (checkPoint.pointlayer < layers.Count - 1)
        {
            for (int i = 0; i < checkPoint.connectPointIndexs.Length; i++)
            {
                int passCheckPointindex = checkPoint.connectPointIndexs[i];
                CheckPoint passCheckPoint = layers[checkPoint.pointlayer + 1].m_CheckPoints[passCheckPointindex];
                GoAllCanGo(passroad, passCheckPoint, layers);
            }
        }
        else
        {
            Debug.Log(passroad);
        }
    }


    /// <summary>
    /// Walks from layers[Count - 2] back to layers[0], creating each node as a fight (type 0). Each
    /// node links to passIndex..passIndex+passCount-1 in the layer after it. After linking,
    /// passIndex stays on the last linked index, so the next node shares that target unless
    /// passIndex is advanced once more.
    /// </summary>
    public static void CreatePointAndPassRoad(List<Layer> layers, StageConfig mapConfig)
    {
        int count = layers.Count;
        int passIndex = 0;
        int passCount = 0;
        // State flag carried from node to node and never reset between layers. A value of 200
        // requests a one-index advance after the current node, and the advance sets it to -100.
        // The values 100 and 0 record recent choices.
        int SameWayCount = 0;
        int LastlayerPointCount = 1;

        for (int i = count - 1; i >= 1; i--)
        {
            Layer currentLayer = layers[i - 1];
            int currentLayerPointCount = currentLayer.m_CheckPoints.Length;
            for (int j = 0; j < currentLayerPointCount; j++)
            {
                CheckPoint newPoint = new CheckPoint(i - 1, j);
                newPoint.actionPoint = Utils_Mathf.Range(AdventureData.layerConfigs[i - 1].ActionPointRange[0],
                    AdventureData.layerConfigs[i - 1].ActionPointRange[1]);
                currentLayer.m_CheckPoints[j] = newPoint;
                newPoint.type = 0;
                newPoint.prefabType = Utils_Mathf.Range(1, mapConfig.FightPrefabCount + 1);
                bool isAdd = false;
                //当不是第一层的时候
                if (LastlayerPointCount > 0)
                {
                    //上一个节点的连接至少需要1
                    if (passIndex == LastlayerPointCount - 1)
                    {
                        // While the start index sits on the last next-layer node, the node links
                        // to that node alone.
                        passCount = 1;
                    }
                    //最后一个节点,相差不超过1
                    else if (j >= currentLayerPointCount - 1)
                    {
                        // The last node of a layer takes every index still ahead. With three or
                        // more left, it skips the shared index: LastlayerPointCount 5 and
                        // passIndex 1 give start 2 and passCount 3, so links 2,3,4.
                        if ((LastlayerPointCount - passIndex) >= 3)
                        {
                            isAdd = true;
                            passCount = (LastlayerPointCount - passIndex - 1);
                        }
                        else if ((LastlayerPointCount - passIndex) == 2)
                        {
                            // With exactly two left, the node links to both when the roll is below
                            // 30 or right after an advance (SameWayCount -100). Otherwise it skips
                            // the shared index and links only to the final one.
                            if (Utils_Mathf.Range(0, 100) < 30 || SameWayCount == -100)
                            {
                                passCount = 2;
                            }
                            else
                            {
                                isAdd = true;
                                passCount = 1;
                            }
                        }
                        else
                        {
                            SameWayCount = 200;
                            passCount = 1;
                        }

                        if (passCount == 0)
                        {
                            Debug.LogError(i + "go on?" + LastlayerPointCount + "__" + passIndex);
                        }
                    }
                    //当剩下需要的比剩余的多
                    else if ((currentLayerPointCount - j) < (LastlayerPointCount - passIndex))
                    {
                        // More next-layer nodes remain than current ones. If they number at least
                        // double, the node takes two links and requests an advance. For example, 2
                        // current nodes against 5 next ones gives 4 <= 5, so passCount is 2.
                        if (((currentLayerPointCount - j) * 2) <= (LastlayerPointCount - passIndex))
                        {
                            passCount = 2;
                            SameWayCount = 200;
                        }
                        else
                        {
                            int chance = 0;
                            // Otherwise the threshold is 60 for nodes past the middle of the layer
                            // when i is even, and 30 elsewhere. Two links record 100. One link
                            // records 200, so the next node starts one index further on.
                            if (j * 2 > currentLayerPointCount && (i % 2) == 0)
                            {
                                chance = 60;
                            }
                            else
                            {
                                chance = 30;
                            }
                            if (Utils_Mathf.Range(0, 100) < chance || SameWayCount == 200)
                            {
                                passCount = 2;
                                SameWayCount = 100;
                            }
                            else
                            {
                                SameWayCount = 200;
                                passCount = 1;
                            }
                        }
                    }
                    //当剩下需要的比剩余的少
                    else if ((currentLayerPointCount - j) > (LastlayerPointCount - passIndex))
                    {
                        // Fewer next-layer nodes remain, so the node takes one link and
                        // SameWayCount rises by 100. Going from 100 to 200 triggers an advance
                        // after this node.
                        passCount = 1;
                        SameWayCount += 100;
                    }
                    //当剩下需要和剩余相等
                    else
                    {
                        // Counts match. Both branches use 200 against Range(0, 300). Two links
                        // reset the flag to 0, and a single link right after a 100 turns into an
                        // advance.
                        int chance = 0;
                        if (j * 2 > currentLayerPointCount && (i % 2) == 0)
                        {
                            chance = 200;
                        }
                        else
                        {
                            chance = 200;
                        }
                        if (Utils_Mathf.Range(0, 300) < chance)
                        {
                            passCount = 2;
                            SameWayCount = 0;
                        }
                        else
                        {
                            passCount = 1;

                            if (SameWayCount == 100)
                            {
                                SameWayCount = 200;
                            }
                        }
                    }

                    if (isAdd)
                    {
                        passIndex = passIndex + 1;
                    }

                    newPoint.connectPointIndexs = new int[passCount];
                    for (int k = 0; k < passCount; k++)
                    {
                        // Links are clamped into the next layer, so an index past the end repeats
                        // LastlayerPointCount - 1.
                        newPoint.connectPointIndexs[k] = Mathf.Clamp(passIndex + k, 0, LastlayerPointCount - 1);
                    }
                    // The start stays on the last linked index so the next node shares it. For
                    // example, passIndex 1 with passCount 2 links 1,2 and leaves passIndex at 2.
                    passIndex = Mathf.Clamp(passIndex + passCount - 1, 0, LastlayerPointCount - 1);
                }
                else
                {
                    newPoint.connectPointIndexs = new int[0];
                }
                // Consumes the advance request: the next node starts one index further and shares
                // no target with this one. The value -100 marks that an advance just happened.
                if (SameWayCount == 200)
                {
                    passIndex = passIndex + 1;
                    SameWayCount = -100;
                }
            }
            LastlayerPointCount = currentLayer.m_CheckPoints.Length;
            passIndex = 0;

        }

    }

    /// <summary>
    /// Assigns types in a fixed order: the layer before the last, then one guaranteed tavern,
    /// optional maelstroms, then taverns, shops and events. Each group sees the influence left by
    /// earlier groups. Counts are upper bounds, since SetCheckPointType can run out of eligible
    /// nodes.
    /// </summary>
    public static void SetAllCheckPointType(List<Layer> layers, StageConfig mapConfig)
    {
        //AllCount
        int count = 0;
        int CheckpointLayerSize = layers.Count;
        // Sums nodes in layers 0 through Count - 3. This leaves out the last layer and the layer
        // before it, which is typed separately below.
        for (int i = 0; i < layers.Count - 2; i++)//清掉最后一层
        {
            count += layers[i].m_CheckPoints.Length;
        }

        //创建酒馆比例
        int minTavernCount = (count * mapConfig.TavernLimit[0] + 50) / 100;
        // Percent limits are rounded to the nearest node by adding 50 before dividing. For 23
        // nodes at 10% and 20%, this gives (230+50)/100 = 2 and (460+50)/100 = 5.
        int maxTavernCount = (count * mapConfig.TavernLimit[1] + 50) / 100;

        //创建商店比例
        int minShopCount = (count * mapConfig.ShopLimit[0] + 50) / 100;
        int maxShopCount = (count * mapConfig.ShopLimit[1] + 50) / 100;

        //创建特殊事件比例
        int minEventCount = (count * mapConfig.EventLimit[0] + 50) / 100;
        int maxEventCount = (count * mapConfig.EventLimit[1] + 50) / 100;


        int tavernCountT = Utils_Mathf.Range(minTavernCount, maxTavernCount);
        int ShopCountT = Utils_Mathf.Range(minShopCount, maxShopCount);
        int EventCountT = Utils_Mathf.Range(minEventCount, maxEventCount);
        //倒数第二层的节点设为商店或酒馆
        int lengthcount = layers[layers.Count - 2].m_CheckPoints.Length;
        // At most half of this layer, rounded down, becomes shops and the rest become taverns.
        // Three nodes allow one shop, and a lone node is always a tavern. These placements skip
        // CheckInfluences.
        int Haffcount = lengthcount / 2;
        for (int i = 0; i < lengthcount; i++)
        {
            if (Utils_Mathf.Range(0, 300) < 150 && Haffcount > 0)
            {
                Haffcount--;
                SetPointInfo(layers[layers.Count - 2].m_CheckPoints[i], 2, 7, layers);
            }
            else
                SetPointInfo(layers[layers.Count - 2].m_CheckPoints[i], 1, 7, layers);
        }

        //在3到5层设置1个酒馆节点
        SetCheckPointType(layers, 1, 1, 7, 3, 5);
        // One tavern was requested for layers 3 and 4 (the end index is exclusive). It is deducted
        // from the tavern count even if none could be placed.
        tavernCountT -= 1;
        // The HasMael flag on the Test_Debug component also forces maelstroms. One type-4 node is
        // tried from layer 2 up to Count/2, and one from Count/2 up to Count - 2.
        if (HasMaelStrom || SingletonComponent<Test_Debug>.Instance.HasMael)
        {
            SetCheckPointType(layers, 1, 4, 7, 2, CheckpointLayerSize / 2);
            SetCheckPointType(layers, 1, 4, 7, CheckpointLayerSize / 2, CheckpointLayerSize - 2);
        }
        // Taverns and shops use layer 3 up to, but not including, the layer before the last.
        // Events end at Count - 1, but that layer is already fully typed, so it adds no
        // candidates.
        SetCheckPointType(layers, tavernCountT, 1, 9, 3, CheckpointLayerSize - 2);
        SetCheckPointType(layers, ShopCountT, 2, 6, 3, CheckpointLayerSize - 2);
        SetCheckPointType(layers, EventCountT, 3, 6, 3, CheckpointLayerSize - 1);
    }

    /// <summary>
    /// 设定地图的类型
    /// </summary>
    /// <param name="layers">层列表</param>
    /// <param name="count">节点数量</param>
    /// <param name="type">地图类型</param>
    /// <param name="InfluencesNum">影响范围</param>
    /// <param name="startLayerIndex">起始层</param>
    /// <param name="endLayerIndex">结束层</param>
    public static void SetCheckPointType(List<Layer> layers, int count, int type, int InfluencesNum, int startLayerIndex, int endLayerIndex)
    {
        // The type-0 nodes of the range are collected once. Each drawn node is removed whether or
        // not it passes, so a rejected node is not retried in this call.
        List<CheckPoint> checkpoints = new List<CheckPoint>();
        //找到全部可分配点
        for (int i = startLayerIndex; i < endLayerIndex; i++)
        {
            CheckPoint[] checkPoints = layers[i].m_CheckPoints;
            for (int j = 0; j < checkPoints.Length; j++)
            {
                if (checkPoints[j].type == 0)
                {
                    checkpoints.Add(checkPoints[j]);
                }
            }
        }
        // For each requested node, draws continue until one passes or the pool empties. After
        // that, the remaining requests place nothing.
        for (int j = 0; j < count; j++)
        {
            bool getTarget = false;
            CheckPoint currentCheckPoint = null;
            while (!getTarget && checkpoints.Count > 0)
            {
                int WhCount = UnityEngine.Random.Range(0, checkpoints.Count);
                currentCheckPoint = checkpoints[WhCount];
                getTarget = CheckInfluences(type, currentCheckPoint, layers);
                checkpoints.Remove(currentCheckPoint);

            }
            if (currentCheckPoint != null && getTarget)
            {
                SetPointInfo(currentCheckPoint, type, InfluencesNum, layers);
            }
        }
    }
    /// <summary>
    /// 检查能不能放置当前图
    /// </summary>
    /// <param name="type"></param>
    /// <param name="checkPoint"></param>
    /// <returns></returns>
    public static bool CheckInfluences(int type, CheckPoint checkPoint, List<Layer> layers)
    {
        // First gate: the node's counter for the requested type must be below 5 for tavern, shop
        // and maelstrom, or below 10 for events. Any other type never passes.
        bool getTarget = false;
        switch (type)
        {
            case 1:
                if (checkPoint.TavernInfluences < 5)
                    getTarget = true;
                break;
            case 2:
                if (checkPoint.shopInfluences < 5)
                    getTarget = true;
                break;
            case 3:
                if (checkPoint.EventInfluences < 10)
                    getTarget = true;
                break;
            case 4:
                if (checkPoint.MaelInfluences < 5)
                {
                    checkPoint.actionPoint = m_mapConfig.MaelStromActionPoint;
                    getTarget = true;
                }
                break;
            default:
                break;
        }
        // Checks the layer before the candidate, so pointlayer must be at least 1. The callers
        // start at layer 2 or 3.
        Layer currentLayer = layers[checkPoint.pointlayer - 1];
        bool HasSameTypePoint = true;//上一层其余节点是否全是同类型
        for (int i = 0; i < currentLayer.m_CheckPoints.Length; i++)
        {
            // Nodes of that earlier layer whose index equals the candidate's index are skipped.
            // The flag stays true only if every other node there already has the requested type.
            // If the earlier layer's only node shares the candidate's index, nothing is compared
            // and the candidate is rejected.
            if (currentLayer.m_CheckPoints[i].pointIndex != checkPoint.pointIndex && currentLayer.m_CheckPoints[i].type != type)
            {
                HasSameTypePoint = false;
            }
        }
        //只能放在空白节点上，且上一层其余节点不能全是同类型
        if (checkPoint.type != 0 || HasSameTypePoint)
        {
            getTarget = false;
        }
        return getTarget;
    }

    /// <summary>
    /// 分配节点
    /// </summary>
    /// <param name="checkPoint"></param>
    /// <param name="type"></param>
    public static void SetPointInfo(CheckPoint checkPoint, int type, int InfluencesNum, List<Layer> layers)
    {
        SetCheckPointInfluences(2, type, InfluencesNum, checkPoint, layers);
        checkPoint.type = type;
        switch (type)
        {
            case 1:
                checkPoint.prefabType = Utils_Mathf.Range(1, m_mapConfig.TavernPrefabCount + 1);
                break;
            case 2:
                checkPoint.prefabType = Utils_Mathf.Range(1, m_mapConfig.ShopPrefabCount + 1);
                break;
            case 3:
                // Event prefabs draw from the island and ship counts together. Draws past the
                // island count are shifted so ship variants start at 11; for example, 4 with 3
                // island prefabs becomes 4 - 3 + 10 = 11.
                int TempEventTye = Utils_Mathf.Range(1, m_mapConfig.Event_IslandPrefabCount + m_mapConfig.Event_ShipPrefabCount + 1);
                if (TempEventTye > m_mapConfig.Event_IslandPrefabCount)
                {
                    TempEventTye = TempEventTye - m_mapConfig.Event_IslandPrefabCount + 10;
                }
                checkPoint.prefabType = TempEventTye;

                // Picks an event using the config at pointlayer - 1 and the list of events already
                // allocated. The pick is then appended to that list.
                EventConfig eventC = SingletonComponent<AdventureControl>.Instance.GetOneEvent(AdventureData.layerConfigs[checkPoint.pointlayer - 1],
                PreAllocatedEvent);
                // A null event makes reading ID throw. The catch discards the exception, leaving
                // PointEventID unchanged and the list untouched.
                try
                {
                    checkPoint.PointEventID = eventC.ID;
                    PreAllocatedEvent.Add(eventC);
                }
                catch
                {
                }
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 分配影响力
    /// </summary>
    /// <param name="direction"></param>
    /// <param name="type"></param>
    /// <param name="InfluencesNum"></param>
    /// <param name="checkPoint"></param>
    /// <param name="layers"></param>
    public static void SetCheckPointInfluences(int direction, int type, int InfluencesNum, CheckPoint checkPoint, List<Layer> layers)
    {
        // Direction 0 follows outgoing links, 1 finds previous-layer nodes linking here, and 2
        // does both. Recursive calls keep a single direction, so the spread never turns back.
        // Recursion goes on while InfluencesNum exceeds 5, losing 1 per step: 7 reaches three
        // steps with amounts 7, 6 and 5, and 9 reaches five.
        int currentlayer = checkPoint.pointlayer;
        int currentPoechIndex = checkPoint.pointIndex;

        if (direction == 0 || direction == 2)
            for (int i = 0; i < checkPoint.connectPointIndexs.Length; i++)
                try
                {
                    CheckPoint TargetPoint = layers[currentlayer + 1].m_CheckPoints[checkPoint.connectPointIndexs[i]];
                    SetInfluences(type, InfluencesNum, TargetPoint, checkPoint, layers);

                    if (InfluencesNum > 5)
            SetCheckPointInfluences(0, type, InfluencesNum - 1, TargetPoint, layers);
                }
                catch
                {
                    Debug.LogError(currentlayer + "--" + checkPoint.connectPointIndexs[i]);
                }

        if (direction == 1 || direction == 2)
            try
            {
                //找到上一层连接当前节点的所有节点
                if (currentlayer > 1)
                {
                    // Backward spread runs only from layer 2 onward, so layer 0 never receives it.
                    // Every node of the previous layer whose links contain this index is updated.
                    for (int i = 0; i < layers[currentlayer - 1].m_CheckPoints.Length; i++)
                    {
                        CheckPoint TargetPoint = layers[currentlayer - 1].m_CheckPoints[i];

                        if (TargetPoint.connectPointIndexs.Contains(currentPoechIndex))
                        {
                            SetInfluences(type, InfluencesNum, TargetPoint, checkPoint, layers);

                            if (InfluencesNum > 5)
                                SetCheckPointInfluences(1, type, InfluencesNum - 1, TargetPoint, layers);
                        }
                    }
                }
            }
            catch
            {
                Debug.LogError(currentlayer + "--");
            }
    }

    /// <summary>
    /// Adds InfluencesNum plus the source's own counter of the same type, so influence compounds
    /// along a chain. A source at 7 passing 6 raises a target at 0 to 13. Types outside 1 to 4
    /// change nothing.
    /// </summary>
    public static void SetInfluences(int type, int InfluencesNum, CheckPoint TargetcheckPoint, CheckPoint SourceCheckPoint, List<Layer> layers)
    {
        switch (type)
        {
            case 1:
                TargetcheckPoint.TavernInfluences += InfluencesNum + SourceCheckPoint.TavernInfluences;
                break;
            case 2:
                TargetcheckPoint.shopInfluences += InfluencesNum + SourceCheckPoint.shopInfluences;
                break;
            case 3:
                TargetcheckPoint.EventInfluences += InfluencesNum + SourceCheckPoint.EventInfluences;
                break;
            case 4:
                TargetcheckPoint.MaelInfluences += InfluencesNum + SourceCheckPoint.MaelInfluences;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 序列化
    /// </summary>
    /// <param name="layers"></param>
    /// <returns></returns>
    public static string SerializableMap(List<Layer> layers)
    {
        //创建容器
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        // Layers are joined with '|' and nodes with '&'. Each node is written as
        // type,prefabType,actionPoint,PointEventID followed by its link indices, e.g.
        // 3,11,2,45,0,1. Positions, influence counters, ShowState, Selected and the stored layer
        // and index are not written.
        for (int l = 0; l < layers.Count; l++)
        {
            Layer layer = layers[l];
            if (l > 0)
            {
                sb.Append("|");
            }
            for (int i = 0; i < layer.m_CheckPoints.Length; i++)
            {
                if (i > 0)
                {
                    sb.Append("&");
                }
                string condo = layer.m_CheckPoints[i].type.ToString()
                    + "," + layer.m_CheckPoints[i].prefabType + "," + layer.m_CheckPoints[i].actionPoint
                    + "," + layer.m_CheckPoints[i].PointEventID;
                for (int j = 0; j < layer.m_CheckPoints[i].connectPointIndexs.Length; j++)
                {
                    condo += "," + layer.m_CheckPoints[i].connectPointIndexs[j];
                }
                sb.Append(condo);
            }
        }
        return sb.ToString();
    }

    /// <summary>
    /// 反序列化
    /// </summary>
    /// <param name="layersStr"></param>
    /// <returns></returns>
    public static List<Layer> DeSerializableMap(string layersStr)
    {
        List<Layer> layers = new List<Layer>();

        // Layer and node index come from their position in the string. Each node needs at least
        // three numeric fields. int.Parse throws on anything else, including the empty segment
        // written for a layer with no nodes.
        string[] layersStrs = layersStr.Split('|');
        var layerCount = layersStrs.Length;
        for (int i = 0; i < layerCount; i++)
        {
            Layer layer = new Layer(i, 0);
            string[] pointStrs = layersStrs[i].Split('&');
            layer.m_CheckPoints = new CheckPoint[pointStrs.Length];
            for (int j = 0; j < pointStrs.Length; j++)
            {
                CheckPoint point = new CheckPoint(i, j);
                string[] tempStrs = pointStrs[j].Split(',');
                int[] pointinfo = new int[tempStrs.Length];
                for (int k = 0; k < tempStrs.Length; k++)
                {
                    pointinfo[k] = int.Parse(tempStrs[k]);
                }
                point.type = pointinfo[0];
                point.prefabType = pointinfo[1];
                point.actionPoint = pointinfo[2];
                // Every field after the event ID is a link index. With four or fewer fields, the
                // node gets an empty link array.
                if (pointinfo.Length > 3)
                {
                    point.PointEventID = pointinfo[3];
                }
                if (pointinfo.Length > 4)
                {
                    point.connectPointIndexs = new int[pointinfo.Length - 4];
                    point.connectPointIndexs = pointinfo.Skip(4).Take(point.connectPointIndexs.Length).ToArray();
                }
                else
                {
                    point.connectPointIndexs = new int[0];
                }
                layer.m_CheckPoints[j] = point;
            }
            layers.Add(layer);
        }
        return layers;
    }
}
