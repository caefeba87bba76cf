/*
 * Widens the gaps between letters of a Text by moving each glyph's six stream vertices to the
 * right. Each line is handled separately, and the line is shifted back according to the text
 * alignment so that it stays anchored to the left, center or right. ModifyMesh runs this on the
 * shared pooled vertex list and rebuilds the mesh from it; the spacing setter marks the mesh dirty
 * so the effect is applied again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Text))]
    [AddComponentMenu("UI/Letter Spacing", 14)]
    public class LetterSpacing : BaseMeshEffect
    {
        /// <summary>
        /// Spacing in hundredths of the font size per letter; see how letterOffset is derived
        /// below.
        /// </summary>
        [SerializeField]
        private float m_spacing;

        protected LetterSpacing()
        {
        }

        public float spacing
        {
            get { return m_spacing; }
            set
            {
                // An unchanged value returns without marking the mesh dirty, which skips a
                // needless rebuild.
                if (m_spacing == value)
                    return;

                m_spacing = value;

                if (this.graphic != null)
                    this.graphic.SetVerticesDirty();
            }
        }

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

        public void ModifyVertices(List<UIVertex> verts)
        {
            if (!IsActive())
                return;

            // The Text is looked up again on every call. If it is missing, a warning is logged and
            // the vertices are left unchanged.
            var text = GetComponent<Text>();

            if (text == null)
            {
                Debug.LogWarning("LetterSpacing: Missing Text component");
                return;
            }

            // Splitting only on '\n' means each character of a line is matched, in order, to one
            // quad in the stream.
            var lines = text.text.Split('\n');
            // For example, spacing 10 with fontSize 20 gives 10 * 20 / 100 = 2 units added per
            // letter.
            var letterOffset = (spacing * text.fontSize) / 100f;
            Vector3 offset;
            float alignOffset = 0;
            var glyphIndex = 0;

            // alignOffset is the share of a line's added width that is shifted back: 0 for left,
            // 0.5 for center and 1 for right alignment.
            switch (text.alignment)
            {
                case TextAnchor.LowerLeft:
                case TextAnchor.MiddleLeft:
                case TextAnchor.UpperLeft:
                    alignOffset = 0f;
                    break;
                case TextAnchor.LowerCenter:
                case TextAnchor.MiddleCenter:
                case TextAnchor.UpperCenter:
                    alignOffset = .5f;
                    break;
                case TextAnchor.LowerRight:
                case TextAnchor.MiddleRight:
                case TextAnchor.UpperRight:
                    alignOffset = 1f;
                    break;
            }


            for (var i = 0; i < lines.Length; i++)
            {
                var str = lines[i];
                // A centered line of 5 letters with letterOffset 2 gives 4 * 2 * 0.5 = 4. Letters
                // then move by 2j - 4, that is -4, -2, 0, 2 and 4, so the line stays centered.
                var iconOffset = (str.Length - 1) * letterOffset * alignOffset;

                for (var j = 0; j < str.Length; j++)
                {
                    // Each glyph is six consecutive entries in the stream, forming two triangles.
                    var i1 = ((glyphIndex * 6) + 0);
                    var i2 = ((glyphIndex * 6) + 1);
                    var i3 = ((glyphIndex * 6) + 2);
                    var i4 = ((glyphIndex * 6) + 3);
                    var i5 = ((glyphIndex * 6) + 4);
                    var i6 = ((glyphIndex * 6) + 5);

                    // If the stream holds fewer quads than the text has characters, processing
                    // stops here and the remaining vertices are not moved.
                    if (i6 > verts.Count - 1)
                        return;

                    var v1 = verts[i1];
                    var v2 = verts[i2];
                    var v3 = verts[i3];
                    var v4 = verts[i4];
                    var v5 = verts[i5];
                    var v6 = verts[i6];

                    // Only x changes. The shift grows by letterOffset for each letter and restarts
                    // at zero on every line.
                    offset = (Vector3.right * ((letterOffset * j) - iconOffset));

                    v1.position += offset;
                    v2.position += offset;
                    v3.position += offset;
                    v4.position += offset;
                    v5.position += offset;
                    v6.position += offset;

                    verts[i1] = v1;
                    verts[i2] = v2;
                    verts[i3] = v3;
                    verts[i4] = v4;
                    verts[i5] = v5;
                    verts[i6] = v6;

                    glyphIndex++;
                }

                // The extra increment after each line skips one six-vertex slot, which is counted
                // as belonging to the newline character.
                glyphIndex++;
            }
        }
    }
}
