/*
 * Pushes an outline width and colour into the sprite's material every frame, in edit mode too,
 * through a MaterialPropertyBlock, and sets the width to zero when disabled so the outline
 * disappears.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SpriteOutline : MonoBehaviour
{
    SpriteRenderer spriteRenderer;

    public Color color = Color.white;

    public float width = 10;

    void OnEnable()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();

        UpdateOutline(true);
    }

    void OnDisable()
    {
        UpdateOutline(false);
    }

    void Update()
    {
        UpdateOutline(true);
    }

    void UpdateOutline(bool outline)
    {
        // Reading the current block first keeps any other per-renderer properties already set on
        // it.
        MaterialPropertyBlock mpb = new MaterialPropertyBlock();
        spriteRenderer.GetPropertyBlock(mpb);
        mpb.SetFloat("_Outline", outline ? width : 0f);
        mpb.SetColor("_OutlineColor", color);
        spriteRenderer.SetPropertyBlock(mpb);
    }
}
