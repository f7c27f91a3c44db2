/*
 * Layout element that reports its minimum and preferred size as the bounding box of its direct
 * RectTransform children. Each child's extent comes from anchoredPosition, rect size and pivot,
 * and anchors are not taken into account. Both axes use the same method.
 */
using UnityEngine;
using UnityEngine.UI;

public class WrapChildrenElement : LayoutElement {
    public override void CalculateLayoutInputHorizontal()
    {
        var minX = float.MaxValue;
        var maxX = float.MinValue;
        foreach (var childObj in transform)
        {
            var childRectTrans = childObj as RectTransform;
            if (childRectTrans == null)
                continue;
            // The left edge is the position minus the part of the width that lies before the
            // pivot. A child at x 50, width 100, pivot 0.5 spans 0 to 100.
            var childMinX = childRectTrans.anchoredPosition.x - childRectTrans.rect.size.x * childRectTrans.pivot.x;
            var childMaxX = childMinX + childRectTrans.rect.size.x;
            if (minX > childMinX)
            {
                minX = childMinX;
            }
            if (maxX < childMaxX)
            {
                maxX = childMaxX;
            }
        }

        // A second child at x 200, width 40, pivot 0 spans 200 to 240, so together with the first
        // the width is 240.
        var width = (maxX - minX);
        preferredWidth = width;
        minWidth = width;
    }

    public override void CalculateLayoutInputVertical()
    {
        var maxY = float.MinValue;
        var minY = float.MaxValue;
        //获取孩子高度最大值
        foreach (object childObj in transform)
        {
            var childRectTrans = childObj as RectTransform;
            if (childRectTrans == null)
                continue;
            // Same rule on y. A child at y 20, height 60, pivot 0.5 spans -10 to 50.
            var childMinY = childRectTrans.anchoredPosition.y - childRectTrans.rect.size.y * childRectTrans.pivot.y;
            var childMaxY = childMinY + childRectTrans.rect.size.y;
            if (minY > childMinY)
            {
                minY = childMinY;
            }
            if (maxY < childMaxY)
            {
                maxY = childMaxY;
            }
        }
        var height = (maxY - minY);
        // Setting both minimum and preferred height keeps the layout group from shrinking the
        // element below its children's extent.
        preferredHeight = height;
        minHeight = height;
    }
}
