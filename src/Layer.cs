/*
 * One map layer: its index plus a fixed-size node array, and a helper that deep-copies a list of
 * layers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Layer
{
    //层索引
    public int layerIndex;

    //当前层节点集合
    public CheckPoint[] m_CheckPoints;

    public Layer(int index, int pointCount)
    {
        layerIndex = index;
        m_CheckPoints = new CheckPoint[pointCount];
    }

    /// <summary>
    /// Ignores the receiving instance and builds new Layer and CheckPoint objects. Each copy keeps
    /// the layer index, the node layer and index, and gets its own connection array. Type, prefab,
    /// action point, event and influence fields stay at their defaults. A null connection array
    /// throws.
    /// </summary>
    public List<Layer> Clone(List<Layer> source)
    {
        List<Layer> outcome = new List<Layer>();
        for (int i = 0; i < source.Count; i++)
        {
            Layer layer = source[i];
            Layer layerC = new Layer(layer.layerIndex, layer.m_CheckPoints.Length);
            for (int j = 0; j < layer.m_CheckPoints.Length; j++)
            {
                CheckPoint checkpoints = layer.m_CheckPoints[j];
                CheckPoint checkpointsC = new CheckPoint(checkpoints.pointlayer, checkpoints.pointIndex);
                checkpointsC.connectPointIndexs = new int[checkpoints.connectPointIndexs.Length];
                for (int k = 0; k < checkpoints.connectPointIndexs.Length; k++)
                {
                    checkpointsC.connectPointIndexs[k] = checkpoints.connectPointIndexs[k];
                }
                layerC.m_CheckPoints[j] = checkpointsC;
            }
            outcome.Add(layerC);
        }
        return outcome;
    }
}
