/*
 * A Graphic that draws nothing: it builds no mesh, updates no material and ignores colour fades.
 * It can still take part in UI raycasts while staying invisible.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZenroTia
{
    public class NoGraphicsUI : Graphic
    {
        protected override void UpdateMaterial() { }
        public override void SetMaterialDirty() { }
        protected override void OnCanvasHierarchyChanged() { }
        protected override void OnPopulateMesh(VertexHelper vh) { }
        public override void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB) {}
    }
}
