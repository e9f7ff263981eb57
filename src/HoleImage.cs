/*
 * Draws an Image as a cut-out. Inside an enclosing UI mask it renders only where the mask did not
 * write, the reverse of a normally masked Image.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
public class HoleImage : Image
{
    public override Material GetModifiedMaterial(Material baseMaterial)
    {
        Material stencilMaterial = baseMaterial;
        if (m_ShouldRecalculateStencil)
        {
            Transform stopAfter = MaskUtilities.FindRootSortOverrideCanvas(transform);
            m_StencilValue = maskable ? MaskUtilities.GetStencilDepth(transform, stopAfter) : 0;
            m_ShouldRecalculateStencil = false;
        }
        Mask maskComponent = GetComponent<Mask>();
        if (m_StencilValue > 0)
        {
            if (maskComponent == null || !maskComponent.IsActive())
            {
                // Stencil depth 2 gives reference and read mask 3 with write mask 0. NotEqual
                // keeps the pixels outside the parent masks, and the previous mask material is
                // released before it is replaced.
                var maskMaterial = UnityEngine.UI.StencilMaterial.Add(stencilMaterial, (1 << m_StencilValue) - 1, StencilOp.Keep, CompareFunction.NotEqual, ColorWriteMask.All, (1 << m_StencilValue) - 1, 0);
                UnityEngine.UI.StencilMaterial.Remove(m_MaskMaterial);
                m_MaskMaterial = maskMaterial;
                stencilMaterial = m_MaskMaterial;
            }
        }
        return stencilMaterial;
    }
}
