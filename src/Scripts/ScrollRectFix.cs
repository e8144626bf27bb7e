/*
 * A ScrollRect that forces the vertical scrollbar's handle size to zero after every base
 * LateUpdate and layout rebuild.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollRectFix : ScrollRect
{
    protected override void LateUpdate()
    {
        base.LateUpdate();
        
        // Runs after the base call, so it overrides the size the base computed.
        if (verticalScrollbar)
        {
            verticalScrollbar.size = 0f;
        }
    }
    
    public override void Rebuild(CanvasUpdate executing)
    {
        base.Rebuild(executing);
 
        if (verticalScrollbar)
        {
            verticalScrollbar.size = 0f;
        }
    }
}
