/*
 * Recolors a UI graphic's vertices with a vertical gradient, from bottomColor at the lowest vertex
 * to topColor at the highest. The effect is applied again each time the graphic rebuilds its mesh.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[AddComponentMenu("UI/Effects/TextJianBian")]
public class TextJianBian : BaseMeshEffect {
    public Color32 topColor = Color.white;
    public Color32 bottomColor = Color.black;

    

    public override void ModifyMesh(VertexHelper helper)
    {
        if (!IsActive() || helper.currentVertCount == 0)
        {
            return;
        }
        List<UIVertex> vertexList = new List<UIVertex>();
        // The triangle stream repeats shared vertices. It is used only to find the y range; colors
        // are written back by index on the helper's own vertices.
        helper.GetUIVertexStream(vertexList);
    
        var bottomY = vertexList[0].position.y;
        var topY = vertexList[0].position.y;
       
        for (var i = 1; i < vertexList.Count; i++)
        {
            var y = vertexList[i].position.y;
            // An else-if is enough because vertex 0 seeds both bounds, so a y above topY can never
            // also be below bottomY.
            if (y > topY)
            {
                topY = y;
            }
            else if (y < bottomY)
            {
                bottomY = y;
            }
        }

     
        var uiHeight = topY - bottomY;
    
        UIVertex vertex = new UIVertex();
        for (var i = 0; i < helper.currentVertCount; i++)
        {
            helper.PopulateUIVertex(ref vertex, i);
            // A vertex halfway between bottomY and topY gets t = 0.5, an even mix of the two
            // colors.
            vertex.color = Color32.Lerp(bottomColor, topColor, (vertex.position.y - bottomY) / uiHeight);
            helper.SetUIVertex(vertex, i);
        }
    }

}
