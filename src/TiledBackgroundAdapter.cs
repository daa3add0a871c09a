/*
 * On Start, centers the object on the bounds from Camera.main.OrthographicBounds, keeping its own
 * z, and sets the material's texture tiling so the texture repeats in proportion to the view size.
 */
using UnityEngine;

public class TiledBackgroundAdapter : MonoBehaviour
{
    public float TextureScale = 20f;

    private void Start()
    {
        Bounds cameraBounds = Camera.main.OrthographicBounds();
        Adapt(cameraBounds);
    }

    private void Adapt(Bounds cameraBounds)
    {
        Vector3 cameraBoundsSize = cameraBounds.size;

        Transform tr = transform;
        Vector3 trPos = cameraBounds.center;
        trPos.z = tr.position.z;
        tr.position = trPos;

        MeshRenderer mr = GetComponent<MeshRenderer>();
        // Using sharedMaterial means the new tiling applies to every renderer sharing this
        // material.
        Material material = mr.sharedMaterial;

        int width = material.mainTexture.width;
        int height = material.mainTexture.height;

        // Tiles per axis are TextureScale times view size over texture pixels; a 20-unit-wide
        // view, a 256-pixel texture and scale 20 give 1.5625.
        Vector2 scale = new Vector2(TextureScale * cameraBoundsSize.x / width, TextureScale * cameraBoundsSize.y / height);

        material.mainTextureScale = scale;
    }
}
