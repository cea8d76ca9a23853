using UnityEngine;

/// <summary>
/// A plane showing one named sprite (blank placeholder art) through the SpriteRenderer on its object.
/// </summary>
public class NormalPlane : MonoBehaviour
{
    public void SetSprite(string in_sprite_name) {
        SpriteRenderer rend = GetComponent<SpriteRenderer>();
        if(rend == null) {
            rend = gameObject.AddComponent<SpriteRenderer>();
        }
        rend.sprite = new Sprite { name = in_sprite_name };
    }
}
