/*
 * Stretches an underline sprite horizontally to the label's rendered width every frame, using
 * width = relativeSize.x × the label's x scale; for example, 3.5 × 20 gives 70.
 */
using UnityEngine;

public class FontUnderLine : MonoBehaviour
{
    public UILabel TargetLabel;
    public UISprite TargetSprite;   
    void Start()
    {
        Rerect();
    }

    void Update()
    {
        Rerect();
    }
    
    void Rerect()
    {
        if (null == TargetLabel || null == TargetSprite)
        {
            return;
        }

        Vector3 scale = TargetSprite.transform.localScale;
        scale.x = TargetLabel.relativeSize.x * TargetLabel.transform.localScale.x;
        TargetSprite.transform.localScale = scale;
    }
}
