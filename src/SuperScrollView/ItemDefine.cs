/*
 * Enums for the SuperScrollView list: the corners of an item, the stages of snapping, and the
 * directions in which items are arranged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SuperScrollView
{
    public enum ItemCornerEnum
    {
        LeftBottom,
        LeftTop,
        RightTop,
        RightBottom,
    }

    /// <summary>
    /// The stages run in declaration order, from having no target to a finished snap move.
    /// </summary>
    public enum SnapStatus
    {
        NoTargetSet,//没有吸附目标
        TargetHasSet,//设置吸附目标
        SnapMoving,//吸附对齐移动中
        SnapMoveFinish,//吸附对齐移动完成
    }


    public enum ListItemArrangeType
    {
        TopToBottom,
        BottomToTop,
        LeftToRight,
        RightToLeft,
    }
}
