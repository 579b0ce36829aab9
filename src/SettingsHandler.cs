using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The settings screen: each toggle shows one of the game settings and sets it when clicked. The
/// settings are saved when the game quits.
/// </summary>
public class SettingsHandler : MonoBehaviour
{
    public Toggle rerolls, tutorials, tooltips;

    void Awake()
    {
        GameSettings gameSettings = FindObjectOfType<GameManager>().gameSettings;
        Show(rerolls, gameSettings.rerollsEnabled, value => gameSettings.rerollsEnabled = value);
        Show(tutorials, gameSettings.tutorials, value => gameSettings.tutorials = value);
        Show(tooltips, gameSettings.tooltipDefaultOn, value => gameSettings.tooltipDefaultOn = value);
    }

    // ToggleSpriteSwap swaps the checkbox sprite on a change, so the first sprite is set here.
    void Show(Toggle toggle, bool value, UnityAction<bool> setting)
    {
        ToggleSpriteSwap spriteSwap = toggle.GetComponent<ToggleSpriteSwap>();
        toggle.isOn = value;
        toggle.GetComponent<Image>().sprite = value ? spriteSwap.enabledSprite : spriteSwap.disabledSprite;
        toggle.onValueChanged.AddListener(setting);
    }

    public void ReturnToMainMenu()
    {
        SceneManager.LoadScene("MainMenu");
    }
}
