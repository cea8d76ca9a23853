using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Image digits: a short string drawn as a centred row of coloured sprites, one child per
/// character, with room for a fixed number of characters. The sprites are blank placeholders named
/// after their character.
/// </summary>
public class ImgNumberEx : MonoBehaviour
{
    public enum ALIGN
    {
        CENTER
    }

    public enum ShowStringState
    {
        Idle,
        Overflow
    }

    const float DIGIT_WIDTH = 0.5f;
    List<SpriteRenderer> _digits = new List<SpriteRenderer>();

    public void init(int in_max_digit) {
        for(int i = 0; i < in_max_digit; i++) {
            GameObject go = new GameObject("digit_" + i);
            go.transform.SetParent(transform, false);
            _digits.Add(go.AddComponent<SpriteRenderer>());
            go.SetActive(false);
        }
    }

    /// <summary>
    /// A string longer than the room shows nothing and returns Overflow.
    /// </summary>
    public ShowStringState ShowString(string in_str, Color in_color) {
        foreach(SpriteRenderer digit in _digits) {
            digit.gameObject.SetActive(false);
        }
        if(in_str.Length > _digits.Count) {
            return ShowStringState.Overflow;
        }

        for(int i = 0; i < in_str.Length; i++) {
            SpriteRenderer digit = _digits[i];
            digit.sprite = new Sprite { name = in_str[i].ToString() };
            digit.color = in_color;
            digit.transform.localPosition = new Vector3((i - (in_str.Length - 1) * 0.5f) * DIGIT_WIDTH, 0f, 0f);
            digit.gameObject.SetActive(true);
        }
        return ShowStringState.Idle;
    }
}
