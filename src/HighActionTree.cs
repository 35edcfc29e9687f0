/*
 * Serializable branch holding a Determine condition and two lists of HighActions, plus a helper
 * that copies a HighAction.
 */
using System;

[Serializable]
public class HighActionTree
{
    public Determine Determine;

    public HighAction[] middleActions1;
    public HighAction[] middleActions2;

    public static HighAction CloneHighAction(HighAction source)
    {
        // The copy starts from a new dictionary instance for the same ID, then takes the target,
        // timing, duration and vfx fields from source.
        HighAction clone = HighActionDictionary.GetNewParam(source.ID);
        clone.ActionTarget = source.ActionTarget;
        clone.PreActionWorkTime = source.PreActionWorkTime;
        clone.PreBuffDuration = source.PreBuffDuration;
        clone.TargetVfx = source.TargetVfx;
        clone.actionWorkTime = source.actionWorkTime;
        clone.BuffDuration = source.BuffDuration;

        if (clone.BaseAction1 != null)
        {
            // Only the first BaseAction's values are copied, and the array reference is assigned,
            // so clone and source share one array; source must have an entry here whenever the
            // clone does.
            clone.BaseAction1[0].values = source.BaseAction1[0].values;
        }

        if (clone.BaseAction2 != null)
        {
            clone.BaseAction2[0].values = source.BaseAction2[0].values;
        }

        return clone;
    } 
}
