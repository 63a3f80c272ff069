/*
 * Copies the serialized fillamount onto the sibling UISprite's fill every LateUpdate, in edit mode
 * as well, so animating or editing the field drives the sprite.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
[ExecuteInEditMode]
public class AnimatedFillAmount : MonoBehaviour
{
    UISprite uisprite;
    [Range(0f,1f)]
    public float fillamount = 1f;

    void OnEnable()
    {
        uisprite = this.GetComponent<UISprite>();
        this.LateUpdate();
    }
    void LateUpdate()
    {
        uisprite.fillAmount = fillamount;
    }
}
