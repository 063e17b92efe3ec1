/*
 * Scrolls the renderer's main texture vertically every 0.03 s, wrapping the offset back.
 */
using UnityEngine;

public class ScrollingTexture : MonoBehaviour {
    public Renderer rend;
    public readonly float scrollSpeed = -0.03f;
    public readonly float fadeOutValue = -1.5f;
    public readonly float fadeInValue = 1.32f;

    void Awake(){
      rend = GetComponent<Renderer>();
    }

    void Start() {
        InvokeRepeating("Scroll", 0.0f, 0.03f);
    }

    void Scroll() {
        float textureOffset = rend.sharedMaterial.GetTextureOffset("_MainTex").y +scrollSpeed;
        // Each tick lowers the offset by 0.03; once it reaches -1.5 or below it jumps to 1.32.
        textureOffset = textureOffset <= fadeOutValue ? fadeInValue : textureOffset;
        rend.sharedMaterial.SetTextureOffset("_MainTex", new Vector2(0.0f, textureOffset));
    }
}
