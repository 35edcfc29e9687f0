/*
 * A MonoBehaviour declared in the UnityEngine namespace whose Update does nothing.
 */
using UnityEngine;

namespace UnityEngine
{
    public sealed class TimeScaleHelper : MonoBehaviour
    {
        void Update()
        {
        }
    }
}
