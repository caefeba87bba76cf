/*
 * Builds an outline from copyCount recolored copies of the mesh, placed around an ellipse whose
 * radii are effectDistance.x and effectDistance.y. It fills the shared pooled list with
 * ApplyShadow and then rebuilds the mesh from it.
 */
using System.Collections.Generic;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/OutlineCustom")]
    public class OutlineCustom : Outline
    {
        [Range(1f, 100f)]
        public int copyCount = 10;

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive())
                return;

            var verts = UIVerticesPool.Get();

            vh.GetUIVertexStream(verts);
            ModifyVerticesSub(verts);

            vh.Clear();
            vh.AddUIVertexTriangleStream(verts);
        }

        private void ModifyVerticesSub(List<UIVertex> vertices)
        {
            int start = 0;
            int end = vertices.Count;
            var x = 0f;
            var y = 0f;
            for (int i = 0; i < copyCount; i++)
            {
                // Copy i sits at angle 2πi/copyCount measured from the +y axis. With copyCount 4
                // the offsets are (0, dy), (dx, 0), (0, -dy) and (-dx, 0). A copyCount of 0 runs
                // no pass at all.
                x = Mathf.Sin(2 * Mathf.PI * i / copyCount) * effectDistance.x;
                y = Mathf.Cos(2 * Mathf.PI * i / copyCount) * effectDistance.y;
                ApplyShadow(vertices, effectColor, start, vertices.Count, x, y);
                // Each pass covers the vertices from start up to the list's count at the time of
                // the call. Afterwards start moves to the previous end mark and end moves to the
                // new count.
                start = end;
                end = vertices.Count;
            }
        }
    }
}
