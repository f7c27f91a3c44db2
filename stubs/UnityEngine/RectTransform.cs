// Stand-in for UnityEngine (Unity engine): RectTransform (anchors, pivot and size relative to the parent rect).
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1,
        }

        Vector2 aMin = new Vector2(0.5f, 0.5f);
        Vector2 aMax = new Vector2(0.5f, 0.5f);
        Vector2 piv = new Vector2(0.5f, 0.5f);
        Vector2 sizeD = new Vector2(100f, 100f);

        internal override void CopyLocal(Transform other)
        {
            base.CopyLocal(other);
            if (other is RectTransform r)
            {
                aMin = r.aMin;
                aMax = r.aMax;
                piv = r.piv;
                sizeD = r.sizeD;
            }
        }

        Rect ParentRect
        {
            get { return parent is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f); }
        }

        /// <summary>The point in the parent's local space that anchoredPosition is measured from.</summary>
        Vector2 AnchorReference
        {
            get
            {
                Rect pr = ParentRect;
                Vector2 lo = pr.position + Vector2.Scale(aMin, pr.size);
                Vector2 hi = pr.position + Vector2.Scale(aMax, pr.size);
                return new Vector2(lo.x + (hi.x - lo.x) * piv.x, lo.y + (hi.y - lo.y) * piv.y);
            }
        }

        public Vector2 anchoredPosition
        {
            // Worked out from the stored localPosition, so when the parent's rect changes the
            // child keeps its place and this value shifts; Unity keeps the anchored position and
            // moves the child.
            get { return (Vector2)localPosition - AnchorReference; }
            set
            {
                Vector2 p = AnchorReference + value;
                localPosition = new Vector3(p.x, p.y, localPosition.z);
            }
        }

        public Vector2 anchorMin
        {
            get { return aMin; }
            set { Vector2 a = anchoredPosition; aMin = value; anchoredPosition = a; }
        }

        public Vector2 anchorMax
        {
            get { return aMax; }
            set { Vector2 a = anchoredPosition; aMax = value; anchoredPosition = a; }
        }

        public Vector2 pivot
        {
            get { return piv; }
            set { Vector2 a = anchoredPosition; piv = value; anchoredPosition = a; }
        }

        public Vector2 sizeDelta
        {
            get { return sizeD; }
            set { sizeD = value; }
        }

        public Rect rect
        {
            get
            {
                Vector2 size = sizeD + Vector2.Scale(aMax - aMin, ParentRect.size);
                return new Rect(-piv.x * size.x, -piv.y * size.y, size.x, size.y);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 parentSize = ParentRect.size;
            if (axis == Axis.Horizontal) sizeD.x = size - parentSize.x * (aMax.x - aMin.x);
            else sizeD.y = size - parentSize.y * (aMax.y - aMin.y);
        }

        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }
    }
}
