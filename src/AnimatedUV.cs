/*
 * Shows one tile of a grid-shaped texture on a renderer by setting the main texture's offset and
 * scale. Awake finds the renderer if none is assigned, Start applies the stored frame, and
 * setframe(float) stores a new frame and applies it.
 */
using UnityEngine;

public class AnimatedUV : MonoBehaviour
{
    public int uvAnimationTileX = 4;
    public int uvAnimationTileY = 4;
    
    public float frame = 1.0f;

    public MeshRenderer TargetRenderer;
	// Use this for initialization
	void Awake ()
    {
        if (!TargetRenderer)
            TargetRenderer = transform.GetComponent<MeshRenderer>();
	}

    void Start()
    {
        setframe();
    }

    public void setframe(float fr)
    {
        frame = fr;
        setframe();
    }

    public void setframe()
    {
        int frame = (int)this.frame;

        frame = frame % (uvAnimationTileX * uvAnimationTileY);
        Vector2 size = new Vector2(1.0f / uvAnimationTileX, 1.0f / uvAnimationTileY);
        int uIndex = frame % uvAnimationTileX;
        int vIndex = frame / uvAnimationTileX;
        // V is flipped so row 0 is the top row; with 4x4 tiles, frame 5 gives uIndex 1, vIndex 1,
        // offset (0.25, 0.5).
        Vector2 offset = new Vector2(uIndex * size.x,1.0f - vIndex * size.y - size.y);
        TargetRenderer.material.SetTextureOffset("_MainTex", offset);
        TargetRenderer.material.SetTextureScale("_MainTex", size);
    }
}
