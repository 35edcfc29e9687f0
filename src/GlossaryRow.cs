/*
 * A row component that holds a private list of item GameObjects.
 */
using System.Collections.Generic;
using UnityEngine;

public class GlossaryRow : MonoBehaviour
{
    private List<GameObject> Items;

    public void Init(int rowMax)
    {
    }
}
