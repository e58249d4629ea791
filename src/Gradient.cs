/*
 * Tints a UI graphic's mesh with a vertical blend from bottomColor at its lowest vertex to
 * topColor at its highest. ModifyMesh first scans the vertex stream for the Y range, then rewrites
 * each vertex's colour in place according to its relative height.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
 
[AddComponentMenu("UI/Effects/Gradient")]
public class Gradient : BaseMeshEffect
{
    public Color32 topColor = Color.white;
    public Color32 bottomColor = Color.black;
 
    public override void ModifyMesh(VertexHelper helper)
    {
        // Skips a disabled effect or an empty mesh; the scan below reads vertexList[0] and needs
        // at least one vertex.
        if (!IsActive() || helper.currentVertCount == 0)
        {
            return;
        }

        var vertexList = new List<UIVertex>();
        helper.GetUIVertexStream(vertexList);
 
        // Both bounds start at the first vertex, so a value that sets a new top can never also be
        // a new bottom, which lets the else-if skip that check.
        var bottomY = vertexList[0].position.y;
        var topY = vertexList[0].position.y;
        for (var i = 1; i < vertexList.Count; i++)
        {
            var y = vertexList[i].position.y;
            if (y > topY)
            {
                topY = y;
            }
            else if (y < bottomY)
            {
                bottomY = y;
            }
        }
 
        var uiElementHeight = topY - bottomY;
 
        var vertex = new UIVertex();
        for (var i = 0; i < helper.currentVertCount; i++)
        {
            helper.PopulateUIVertex(ref vertex, i);
            // The lerp factor is 0 at bottomY and 1 at topY; e.g. with Y from -50 to 50, a vertex
            // at 0 gets 0.5, halfway between the colours. Any colour set earlier is replaced, not
            // blended.
            vertex.color = Color32.Lerp(bottomColor, topColor, (vertex.position.y - bottomY) / uiElementHeight);
            helper.SetUIVertex(vertex, i);
        }
    }
}
