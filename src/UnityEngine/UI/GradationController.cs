/*
 * Recolors a Text mesh as a two-color vertical gradient. ModifyMesh copies the triangle stream
 * into the shared pooled list, ModifyVertices sets the colors in place, and the mesh is rebuilt
 * from that list.
 */
using System.Collections.Generic;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Text))]
    [AddComponentMenu("UI/GradationController")]
    public class GradationController : BaseMeshEffect
    {
        public Color colorTop = Color.white;
        public Color colorBottom = Color.white;

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive())
                return;

            var verts = UIVerticesPool.Get();

            vh.GetUIVertexStream(verts);

            ModifyVertices(verts);

            vh.Clear();
            vh.AddUIVertexTriangleStream(verts);
        }

        public void ModifyVertices(List<UIVertex> vertices)
        {
            for (var i = 0; i < vertices.Count; ++i)
            {
                var vert = vertices[i];
                // In each six-vertex quad, positions 0, 1 and 5 get colorTop and positions 2, 3
                // and 4 get colorBottom.
                vert.color = (i % 6 == 0 || i % 6 == 1 || i % 6 == 5) ? colorTop : colorBottom;
                vertices[i] = vert;
            }
        }
    }
}
