/*
 * Shows a colored "+N" label that scales in and out while a 2D light fades between zero and
 * targetLightIntensity. Both animations use showHideTweenDuration with their own show or hide
 * ease.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;

public class BuffIndicator : MonoBehaviour
{
    public TextMeshPro textMeshPro;
    public float showHideTweenDuration;

    public Light2D hoverLight;
    public float targetLightIntensity;

    public Ease showEase;
    public Ease hideEase;

    [Header("Debug")]
    public int debugShowAmount;

    /// <summary>
    /// DOTween animates this field rather than the light itself, and Update copies the value into
    /// hoverLight.
    /// </summary>
    private float lightIntensity;

    void Awake()
    {
        // Starts hidden, with the label at zero scale and no light, and without a tween.
        HideIndicator(true);
    }

    public void ShowIndicator(int value, Color color)
    {
        textMeshPro.color = color;
        textMeshPro.fontMaterial.SetColor(ShaderUtilities.ID_GlowColor, color);
        hoverLight.color = color;

        // A value of 3 shows "+3".
        textMeshPro.text = "+" + value;

        textMeshPro.transform.DOScale(Vector2.one, showHideTweenDuration).SetEase(showEase);
        DOTween.To(() => { return lightIntensity; },
                   x => { lightIntensity = x; }, targetLightIntensity, showHideTweenDuration)
               .SetEase(showEase);
    }

    private void Update()
    {
        // Pushes the tweened value into the light each frame, writing only when it differs.
        if (hoverLight.intensity != lightIntensity)
        {
            hoverLight.intensity = lightIntensity;
        }
    }

    public void HideIndicator(bool immediately = false)
    {
        if (immediately)
        {
            textMeshPro.transform.localScale = Vector2.zero;
            // The field and the light are both zeroed, so Update has nothing to copy and a later
            // show tween starts from zero.
            lightIntensity = 0;
            hoverLight.intensity = 0;
        }
        else
        {
            textMeshPro.transform.DOScale(Vector2.zero, showHideTweenDuration).SetEase(hideEase);
            DOTween.To(() => { return lightIntensity;
                           },
                       x => { lightIntensity = x; }, 0, showHideTweenDuration)
                   .SetEase(hideEase);
        }
    }
}
