/*
 * Switches scene shadows on and off by changing the shadow mode of directional lights and the URP
 * shadow distance, then refreshes the pause menu's shadow label.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class ShadowToggle : MonoBehaviour
{
    public static ShadowToggle Instance;
    private bool _shadowsEnabled = true;
    public bool ShadowsEnabled => _shadowsEnabled;
    private UniversalRenderPipelineAsset _urpAsset;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        // A null default pipeline stays null, and ToggleShadows then only flips the flag. A
        // pipeline asset of another type makes this cast throw.
        _urpAsset = (UniversalRenderPipelineAsset)UnityEngine.Rendering.GraphicsSettings.defaultRenderPipeline;
    }

    public void ToggleShadows()
    {
        _shadowsEnabled = !_shadowsEnabled;
        if (_urpAsset == null)
        {
            Debug.Log("URP Asset is null");
            return;
        }

        // Only lights present at the time of the call are changed, and only directional ones.
        Light[] lights = FindObjectsByType<Light>(FindObjectsSortMode.None);
        foreach (Light light in lights)
        {
            if (light.type == LightType.Directional)
            {
                light.shadows = _shadowsEnabled ? LightShadows.Soft : LightShadows.None;
            }
        }
        // A distance of 0 leaves URP no range in which to draw shadows, and 50 restores a range.
        _urpAsset.shadowDistance = _shadowsEnabled ? 50f : 0f;
        PauseMenu.Instance.RefreshTexts();
    }
}
