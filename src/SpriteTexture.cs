/*
 * Copies the SpriteRenderer's sprite texture onto the Renderer's material, then scales and offsets
 * it so only the sprite's rectangle shows. Awake applies this once.
 */
using UnityEngine;

public class SpriteTexture : MonoBehaviour {
    public Sprite sprite;

    public void Awake() {
        this.Apply();
    }

    public void Apply() {
        this.sprite = GetComponent<SpriteRenderer>().sprite;
        GetComponent<Renderer>().material.mainTexture = this.sprite.texture;
        // Scale is the rect's share of the texture, so a rect 64 wide in a texture 256 wide gives
        // 0.25.
        GetComponent<Renderer>().material.mainTextureScale = new Vector2(
            this.sprite.textureRect.width / this.sprite.texture.width,
            this.sprite.textureRect.height / this.sprite.texture.height);
        // The offset is the rect's corner as a fraction of the texture size.
        GetComponent<Renderer>().material.mainTextureOffset = new Vector2(
            this.sprite.textureRect.x / this.sprite.texture.width,
            this.sprite.textureRect.y / this.sprite.texture.height);
    }
}
